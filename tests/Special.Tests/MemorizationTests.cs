/*
 * Unit tests for MemorizationManager, which walks from a root through each object's co-memory
 * objects, remembers each object once into a MemoryImage with one entry per object, and later
 * restores the values from that image. An object reachable by two routes is still handled once,
 * and two objects with the same id cause an error.
 */
using System;
using System.Collections;
using Special.CommonClasses.Serialization;
using Xunit;

namespace Special.Tests
{
	public class MemorizationTests
	{
		/// <summary>
		/// Records the order of its callbacks and stores only Value under the key "value".
		/// </summary>
		private class Thing : IMemorizable
		{
			public string Id;
			public int Value;
			public IMemorizable[] Children = new IMemorizable[0];
			public ArrayList Calls = new ArrayList();

			public string MemorizingComponentId
			{
				get { return Id; }
			}

			public IMemorizable[] GetComemoryObjects()
			{
				return Children;
			}

			public void BeforeRememberingState() { Calls.Add("before"); }
			public void RememberState(MemoryEntry memoryEntry) { Calls.Add("remember"); memoryEntry.AddValue("value", Value); }
			public void AfterRememberingState() { Calls.Add("after"); }
			public void BeforeRestoringState() { Calls.Add("before restore"); }
			public void RestoreState(MemoryEntry memoryEntry) { Value = memoryEntry.GetInt32("value"); }
			public void AfterRestoringState() { Calls.Add("after restore"); }
		}

		private class Root : IMemorizationRoot
		{
			public string Id = "root";
			public IMemorizable[] Objects;

			public string MemorizingComponentId
			{
				get { return Id; }
			}

			public IMemorizable[] GetComemoryObjects()
			{
				return Objects;
			}
		}

		[Fact]
		public void RememberAndRestoreEachObjectOnce()
		{
			Thing b = new Thing { Id = "b", Value = 2 };
			Thing a = new Thing { Id = "a", Value = 1, Children = new IMemorizable[] { b } };
			// b is reached both directly and as a's child, yet it is remembered only once.
			Root root = new Root { Objects = new IMemorizable[] { a, b } };
			MemorizationManager manager = new MemorizationManager();

			MemoryImage image = manager.Remember(root);

			Assert.Equal("root", image.ComponentId);
			// Two entries for the two distinct objects; the root itself is the image's component.
			Assert.Equal(2, image.ComemoryEntries.Count);
			Assert.Equal(new object[] { "before", "remember", "after" }, a.Calls.ToArray());
			Assert.Equal(new object[] { "before", "remember", "after" }, b.Calls.ToArray());

			a.Value = 10;
			b.Value = 20;
			manager.Restore(root, image);
			// Restore puts back the remembered 1 and 2, undoing the changes to 10 and 20.
			Assert.Equal(1, a.Value);
			Assert.Equal(2, b.Value);

			root.Objects = new IMemorizable[] { a, new Thing { Id = "a" } };
			// Two different objects sharing the id "a" are rejected.
			Assert.Throws<MemorizationException>(() => manager.Remember(root));
			root.Id = "";
			// A root with an empty id is rejected with an ArgumentException.
			Assert.Throws<ArgumentException>(() => manager.Remember(root));
		}
	}
}
