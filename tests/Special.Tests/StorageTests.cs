using System;
using System.IO;
using Special.CommonClasses.Serialization;
using Xunit;

namespace Special.Tests
{
	public class StorageTests : IDisposable
	{
		/// <summary>
		/// The 32-digit Guid ("N" format, no hyphens) gives each instance its own folder, so tests
		/// never see each other's files.
		/// </summary>
		private string folder = Path.Combine(Path.GetTempPath(), "special-" + Guid.NewGuid().ToString("N"));

		public StorageTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			// The recursive delete also removes every storage file the test wrote.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Writes "greeting" and "numbers", each with a fresh BinaryFormatter; both tests rely on
		/// these exact values.
		/// </summary>
		private FileDataStorage NewStorage(string fileName)
		{
			FileDataStorage storage = new FileDataStorage(Path.Combine(folder, fileName));
			storage.PutResource(new Resource("greeting", "hello"), new BinaryFormatter());
			storage.PutResource(new Resource("numbers", new int[] { 4, 5, 6 }), new BinaryFormatter());
			return storage;
		}

		[Fact]
		public void FileDataStorageKeepsResources()
		{
			FileDataStorage storage = NewStorage("local.bin");
			Assert.True(File.Exists(storage.Path));
			Assert.Equal(new int[] { 4, 5, 6 }, storage.GetResource("numbers", new BinaryFormatter()).ResourceObject);
			Assert.True(storage.ContainsResource("greeting", new BinaryFormatter()));

			// Putting a resource under an existing name is expected to replace the stored value.
			storage.PutResource(new Resource("greeting", "hi"), new BinaryFormatter());
			Assert.Equal("hi", storage.GetResource("greeting", new BinaryFormatter()).ResourceObject);
			Assert.Throws<ArgumentException>(() => storage.GetResource("unknown", new BinaryFormatter()));

			// A file that holds data it cannot read is not overwritten.
			string notes = Path.Combine(folder, "notes.txt");
			File.WriteAllText(notes, "notes");
			Assert.ThrowsAny<Exception>(() => new FileDataStorage(notes).PutResource(new Resource("late", 1), new BinaryFormatter()));
			Assert.Equal("notes", File.ReadAllText(notes));
		}

		[Fact]
		public void ReferencesFindTheirStore()
		{
			NewStorage("store.bin");
			// FilePaths is static and shared, so the folder is removed again in finally, even when
			// an assertion fails.
			StorageServices.FilePaths.Add(folder);
			try
			{
				// A reference consists of a scheme, a file name searched for in FilePaths, and an
				// optional ":resource" suffix.
				Assert.IsType<FileDataStorage>(StorageServices.GetDataStorage("file://store.bin", true));
				Assert.Equal(new int[] { 4, 5, 6 },
					ResourceReference.Parse("file://store.bin:numbers").LoadResource(new BinaryFormatter()).ResourceObject);
				// A string converts implicitly to a ResourceReference here.
				ResourceReference greeting = "file://store.bin:greeting";
				Assert.Equal("hello", Resource.Load(greeting, new BinaryFormatter()).ResourceObject);

				// A missing file throws when the second argument is true, while an unknown scheme
				// with false returns null.
				Assert.Throws<ArgumentException>(() => StorageServices.GetDataStorage("file://missing.bin", true));
				Assert.Null(StorageServices.GetDataStorage("http://store.bin", false));
			}
			finally
			{
				StorageServices.FilePaths.Remove(folder);
			}
		}
	}
}
