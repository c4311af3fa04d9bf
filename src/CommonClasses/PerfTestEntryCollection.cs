/*
 * Typed list of PerfTestEntry items built on TypedCollection, whose ItemType names the accepted
 * item type; the typed members pass straight through to the inner List.
 */
using System;

using Special.Collections;

namespace Special.CommonClasses
{
	public class PerfTestEntryCollection: TypedCollection
	{
		public PerfTestEntryCollection()
		{
		}

		/// <summary>
		/// A null array gives an empty collection and null elements are skipped, so an array of
		/// three entries with one null yields two items.
		/// </summary>
		public PerfTestEntryCollection(PerfTestEntry[] testEntries)
		{
			if (testEntries != null)
			{
				foreach(object testEntry in testEntries)
				{
					if (testEntry != null)
					{
						this.List.Add(testEntry);
					}
				}
			}
		}

		protected override Type ItemType
		{
			get
			{
				return typeof(PerfTestEntry);
			}
		}

		public int Add(PerfTestEntry testEntry)
		{
			return this.List.Add(testEntry);
		}

		public bool Contains(PerfTestEntry testEntry)
		{
			return this.List.Contains(testEntry);
		}

		public void Remove(PerfTestEntry testEntry)
		{
			this.List.Remove(testEntry);
		}
		
		public int IndexOf(PerfTestEntry testEntry)
		{
			return this.List.IndexOf(testEntry);
		}

		public PerfTestEntry this[int index]
		{
			get
			{
				return this.List[index] as PerfTestEntry;
			}
		}
	}
}
