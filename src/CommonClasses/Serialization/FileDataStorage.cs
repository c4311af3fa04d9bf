/*
 * Keeps named resources in one file as a serialized FileResourceCollection, with each resource
 * object stored as a byte array made by the same serialization provider. Reads load and
 * deserialize the whole collection. Writes load it, drop any entry with the same name, add the new
 * one and rewrite the entire file. The constructor creates an empty file when none exists, so the
 * path always names an existing file; a stream is opened per operation and closed in a finally
 * block.
 */
using System;
using System.IO;

using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	public class FileDataStorage : IDataStorage
	{
		public static string Prefix = "file://";
		
		public FileDataStorage(string path)
		{
			if(!File.Exists(path))
			{
				File.Create(path).Close();
			}
			this.path = path;
		}

		public string Path
		{
			get
			{
				return path;
			}
		}
		public bool ContainsResource(string resourceName, ISerializationProvider serializationProvider)
		{
			return (GetFileResource(resourceName, serializationProvider) != null);
		}
		/// <summary>
		/// Returns null both when loading fails with throwException false and when the file holds
		/// something other than a FileResourceCollection.
		/// </summary>
		protected FileResourceCollection LoadResourceCollection(ISerializationProvider serializationProvider, bool throwException)
		{
			FileResourceCollection resCollection = null;
			FileStream stream = null;
			try
			{
				stream = new FileStream(path, FileMode.Open, FileAccess.Read);
				resCollection = serializationProvider.Deserialize(stream) as FileResourceCollection;
			}
			catch(Exception exception)
			{
				resCollection = null;
				if(throwException)
				{
					throw exception;
				}
			}
			finally
			{
				if(stream != null) stream.Close();
			}
			return resCollection;
		}
		protected void SaveResourceCollection(FileResourceCollection resourceCollection, ISerializationProvider serializationProvider, bool throwException)
		{
			FileStream stream = null;
			try
			{
				// FileMode.Create truncates an existing file, so the whole collection is rewritten
				// on every save.
				stream = new FileStream(path, FileMode.Create);
				serializationProvider.Serialize(stream, resourceCollection);
			}
			catch(Exception exception)
			{
				if(throwException)
				{
					throw exception;
				}
			}
			finally
			{
				if(stream != null) stream.Close();
			}
		}
		protected FileResource GetFileResource(string resourceName, ISerializationProvider serializationProvider)
		{
			// Load errors propagate; content that is not a resource collection becomes a
			// NotSupportedException.
			FileResourceCollection resources = LoadResourceCollection(serializationProvider, true);
			if(resources == null)
			{
				throw new NotSupportedException(string.Format("Format not supported for file {0}.", path));
			}

			return resources[resourceName];
		}
		public Resource GetResource(string resourceName, ISerializationProvider serializationProvider)
		{
			FileResource fResource = GetFileResource(resourceName, serializationProvider);
			if(fResource == null)
			{
				throw new ArgumentException(string.Format("Resource '{0}' not found in storage {1}", resourceName, path));
			}

			// Each resource's bytes form a separate serialized stream, read back with the same
			// provider as the outer file.
			MemoryStream memStream = new MemoryStream(fResource.Data);
			object resObject = serializationProvider.Deserialize(memStream);

			return new Resource(fResource.Name, resObject);
		}
		public void PutResource(Resource resource, ISerializationProvider serializationProvider)
		{
			// An empty or missing file holds no resources. A file with data that cannot be read
			// throws, so it is never rewritten with only this one.
			FileResourceCollection resources = LoadResourceCollection(serializationProvider, File.Exists(path) && new FileInfo(path).Length > 0);
			if(resources == null)
			{
				resources = new FileResourceCollection();
			}

			if(resources.Contains(resource.Name))
			{
				resources.Remove(resources[resource.Name]);
			}

			// The object is serialized on its own into a byte array, so the outer file stores only
			// names and bytes.
			MemoryStream memStream = new MemoryStream();
			serializationProvider.Serialize(memStream, resource.ResourceObject);

			FileResource fResource = new FileResource(resource.Name, memStream.ToArray());

			resources.Add(fResource);
			SaveResourceCollection(resources, serializationProvider, true);
		}

		private string path;
	}
}
