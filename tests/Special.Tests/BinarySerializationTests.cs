using System;
using System.IO;
using Special.CommonClasses.Serialization;
using Xunit;

namespace Special.Tests
{
	public class BinarySerializationTests
	{
		[Serializable]
		public class Node
		{
			public string Name;
			public int Size;
			public int[] Values;
			public Node Next;
		}

		private static object RoundTrip(object graph)
		{
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, graph);
			stream.Position = 0;
			return new BinaryFormatter().Deserialize(stream);
		}

		[Fact]
		public void RoundTripKeepsValuesAndCycle()
		{
			Node first = new Node { Name = "first", Size = 1, Values = new int[] { 4, 5 } };
			first.Next = new Node { Name = "second", Size = 2, Values = new int[0], Next = first };

			Node copy = (Node) RoundTrip(first);

			Assert.Equal("first", copy.Name);
			Assert.Equal(1, copy.Size);
			Assert.Equal(new int[] { 4, 5 }, copy.Values);
			Assert.Equal("second", copy.Next.Name);
			Assert.Equal(2, copy.Next.Size);
			Assert.Same(copy, copy.Next.Next);
		}
	}
}
