/*
 * Dictionary of MemoryEntry objects keyed by their ComemoryId, held in a MemoryImage.
 */
using System;

using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	[Serializable()]
	public class MemoryEntryCollection: DictionaryBase
	{
		public MemoryEntryCollection()
		{
		}

		public void Add(MemoryEntry entry)
		{
			if (entry == null) throw new ArgumentNullException("entry");
			this.Dictionary.Add(entry.ComemoryId, entry);
		}

		/// <summary>
		/// True only when this very instance is stored under its id; a different entry with the
		/// same id gives false.
		/// </summary>
		public bool Contains(MemoryEntry entry)
		{
			if (entry == null) return false;
			return this.Dictionary[entry.ComemoryId] == entry;
		}

		public bool Contains(string coMemoryId)
		{
			return this.Dictionary.Contains(coMemoryId);
		}

		/// <summary>
		/// Removing by entry leaves alone a different entry stored under the same id, unlike Remove
		/// by id.
		/// </summary>
		public void Remove(MemoryEntry entry)
		{
			if (Contains(entry))
			{
				this.Dictionary.Remove(entry.ComemoryId);
			}
		}

		public void Remove(string coMemoryId)
		{
			this.Dictionary.Remove(coMemoryId);
		}
		
		public MemoryEntry this[string coMemoryId]
		{
			get
			{
				return this.Dictionary[coMemoryId] as MemoryEntry;
			}
		}
	}
}
