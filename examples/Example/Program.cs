/*
 * Prints the word form that Declension.Declane chooses for each of several counts. Then writes a
 * Note through the library's BinaryFormatter into memory, rewinds the stream, reads a copy back,
 * and prints its text, its marks and the stream length.
 */
using System;
using System.IO;
using Special.CommonClasses;
using Special.CommonClasses.Serialization;

namespace Example
{
	[Serializable]
	public class Note
	{
		public string Text;
		public int[] Marks;
	}

	public static class Program
	{
		public static void Main()
		{
			foreach (int count in new int[] { 1, 3, 5, 21 })
			{
				Console.WriteLine("{0} {1}", count, Declension.Declane("файл", count));
			}

			Note note = new Note();
			note.Text = "hello";
			note.Marks = new int[] { 4, 5 };

			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, note);
			stream.Position = 0;
			Note copy = (Note) new BinaryFormatter().Deserialize(stream);
			Console.WriteLine("{0}: {1} ({2} bytes)", copy.Text, string.Join(", ", copy.Marks), stream.Length);
		}
	}
}
