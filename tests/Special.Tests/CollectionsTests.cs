/*
 * Tests the Special.Collections types: Bijection, Multimap, Cache, AutoCache, ArraySet, and the
 * base classes for typed, fixed and filtered collections. Each test builds a collection, uses it
 * through its own members or through the IList, IDictionary and IFixedDictionary interfaces, and
 * checks counts, lookups and thrown exceptions. Private subclasses supply the abstract parts: item
 * and key types, a fixed list, a prefilled table and a visibility rule.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Special.Collections;
using Xunit;

namespace Special.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void BijectionKeepsBothSidesUnique()
		{
			Bijection bijection = new Bijection();
			bijection.Add("a", 1);
			// Setting an existing key replaces its value, and the old value 1 leaves the value
			// side.
			bijection["a"] = 2;
			Assert.Equal(2, bijection["a"]);
			Assert.False(bijection.ContainsValue(1));

			// 2 is a value here, so indexing by it changes the key of that pair from "a" to "b".
			bijection[2] = "b";
			Assert.Equal("b", bijection[2]);
			Assert.Equal(2, bijection["b"]);
			Assert.False(bijection.ContainsKey("a"));

			// 2 already belongs to a pair, so adding it as a key throws.
			Assert.Throws<ArgumentException>(() => bijection.Add(2, "c"));

			// A value that another key maps to is refused and both sides stay as they were.
			bijection.Add("c", 3);
			Assert.Throws<ArgumentException>(() => bijection.Add("d", 2));
			Assert.False(bijection.ContainsKey("d"));
			Assert.Throws<ArgumentException>(() => bijection["c"] = 2);
			Assert.Equal(3, bijection["c"]);
			Assert.Equal("c", bijection[3]);
			Assert.Throws<ArgumentException>(() => bijection[3] = "b");
			Assert.Equal("c", bijection[3]);
			Assert.Equal(2, bijection["b"]);
			bijection.RemoveByKey("c");

			bijection.RemoveByValue(2);
			Assert.False(bijection.ContainsKey("b"));
			Assert.False(bijection.ContainsValue(2));
			Assert.Equal(0, bijection.Count);
			// Removing a key or value that is not present neither throws nor changes anything.
			bijection.RemoveByKey("absent");
			bijection.RemoveByValue("absent");
		}

		[Fact]
		public void MultimapFindsEqualKeyParts()
		{
			Multimap multimap = new Multimap();
			// A three-part key containing null; a lookup matches when every part is equal, whether
			// the parts come as params or as one array.
			multimap.Add("value", "x", 1, null);
			// A one-part key is a separate entry from the three-part key that starts with the same
			// part, so Count is 2.
			multimap.Add("single", "x");

			Assert.Equal("value", multimap[new object[] { "x", 1, null }]);
			Assert.True(multimap.Contains("x", 1, null));
			Assert.False(multimap.Contains("x", 2, null));
			Assert.Equal("single", multimap["x"]);
			Assert.Equal(2, multimap.Count);
		}

		/// <summary>
		/// NoInlining keeps the new object out of the calling test's frame, so nothing there holds
		/// it when the collector runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AddUnreferenced(Cache cache, params object[] key)
		{
			cache.Add(new object(), key);
		}

		[Fact]
		public void CacheDropsCollectedObjects()
		{
			Cache cache = new Cache();
			object held = new object();
			cache.Add(held, "k", 1);
			Cache deadCache = new Cache();
			AddUnreferenced(deadCache, "dead", 1);
			AddUnreferenced(deadCache, "dead", 2);
			// Forces a collection, so the two unreferenced instances are reclaimed while held
			// stays reachable.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			Assert.True(cache.Contains("k", 1));
			Assert.Same(held, cache["k", 1]);
			// Keeps held reachable up to this point, so the collection above cannot reclaim it.
			GC.KeepAlive(held);
			Assert.False(deadCache.Contains("dead", 1));
			// Count still reports 1 after the dead lookup; only RemoveDeadObjects brings it to 0.
			Assert.Equal(1, deadCache.Count);
			deadCache.RemoveDeadObjects();
			Assert.Equal(0, deadCache.Count);

			AutoCache autoCache = new AutoCache();
			// An AutoCache starts with sweeping on, and the flag can be switched off.
			Assert.True(autoCache.SweepEnabled);
			autoCache.SweepEnabled = false;
			Assert.False(autoCache.SweepEnabled);
		}

		[Fact]
		public void ArraySetKeepsTheItemsNotRemoved()
		{
			ArraySet set = new ArraySet();
			for (int i = 0; i < 10; i++)
			{
				set.Add(i);
			}
			// Removing 2, 5 and 9 leaves seven items; 42 was never added, so removing it changes
			// nothing.
			set.Remove(2);
			set.Remove(5);
			set.Remove(9);
			set.Remove(42);

			ArrayList items = new ArrayList();
			foreach (object item in set)
			{
				items.Add(item);
			}
			// Sorted before the comparison, so the test does not depend on the set's enumeration
			// order.
			items.Sort();
			Assert.Equal(7, set.Count);
			Assert.Equal(new object[] { 0, 1, 3, 4, 6, 7, 8 }, items.ToArray());
			Assert.True(set.Contains(8));
			Assert.False(set.Contains(5));
		}

		private class Strings : TypedCollection
		{
			protected override Type ItemType
			{
				get { return typeof(string); }
			}
		}

		private class Ages : TypedDictionary
		{
			public bool AllowNulls;

			protected override Type KeyType
			{
				get { return typeof(string); }
			}

			protected override Type ValueType
			{
				get { return typeof(int); }
			}

			protected override bool NullValuesAllowed
			{
				get { return AllowNulls; }
			}
		}

		private class Letters : FixedCollection
		{
			protected override IList List
			{
				// Returns a new two-item array on every read.
				get { return new string[] { "a", "b" }; }
			}
		}

		private class Capitals : FixedDictionaryBase
		{
			public Capitals()
			{
				// Filled through the protected inner table; callers only get read access.
				InnerHashtable["fr"] = "Paris";
			}
		}

		private class EvenView : CollectionView
		{
			public EvenView(IList list) : base(list)
			{
			}

			protected override bool IsItemVisible(object value)
			{
				return (int) value % 2 == 0;
			}
		}

		[Fact]
		public void TypedAndFixedCollectionsKeepTheirRules()
		{
			IList strings = new Strings();
			strings.Add("one");
			// The message names both the expected item type and the collection's class.
			ArgumentException wrongItem = Assert.Throws<ArgumentException>(() => strings.Add(1));
			Assert.Contains("System.String", wrongItem.Message);
			Assert.Contains("Strings", wrongItem.Message);
			Assert.Throws<ArgumentException>(() => strings.Add(null));

			Ages ages = new Ages();
			IDictionary dictionary = ages;
			dictionary.Add("ann", 5);
			Assert.Contains("System.String", Assert.Throws<ArgumentException>(() => dictionary.Add(1, 5)).Message);
			Assert.Contains("System.Int32", Assert.Throws<ArgumentException>(() => dictionary.Add("bob", "x")).Message);
			// A null value is refused until NullValuesAllowed returns true.
			Assert.Throws<ArgumentException>(() => dictionary.Add("bob", null));
			ages.AllowNulls = true;
			dictionary.Add("bob", null);
			Assert.Equal(2, ages.Count);

			IList letters = new Letters();
			Assert.True(letters.IsReadOnly);
			Assert.Equal("b", letters[1]);
			Assert.Throws<NotSupportedException>(() => letters.Add("c"));

			IFixedDictionary capitals = new Capitals();
			Assert.Equal("Paris", capitals["fr"]);
			// A missing key gives null, not an exception.
			Assert.Null(capitals["de"]);
			Assert.Equal(1, capitals.Keys.Count);

			ArrayList numbers = new ArrayList(new int[] { 1, 2, 3, 4, 6 });
			IList view = new EvenView(numbers);
			// The view over 1, 2, 3, 4, 6 shows 2, 4, 6. Its count is 3, view[1] is 4, and
			// positions count visible items only.
			Assert.Equal(3, view.Count);
			Assert.Equal(4, view[1]);
			Assert.Equal(2, view.IndexOf(6));
			Assert.False(view.Contains(3));
			Assert.Equal(-1, view.IndexOf(3));
			// View position 3 is past the last visible item, so 8 goes to the end of the list, at
			// index 5.
			view.Insert(3, 8);
			Assert.Equal(8, numbers[5]);
			// Clear removes only the visible items from the underlying list, leaving 1 and 3.
			view.Clear();
			Assert.Equal(new object[] { 1, 3 }, numbers.ToArray());
		}
	}
}
