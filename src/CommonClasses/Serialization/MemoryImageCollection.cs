/*
 * Dictionary of MemoryImage objects keyed by ComponentId, used for the inner images of a
 * MemoryImage.
 */
using System;

using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	[Serializable()]
	public class MemoryImageCollection: DictionaryBase
	{
		public MemoryImageCollection()
		{
		}

		public void Add(MemoryImage memoryImage)
		{
			if (memoryImage == null) throw new ArgumentNullException("memoryImage");
			this.Dictionary.Add(memoryImage.ComponentId, memoryImage);
		}

		/// <summary>
		/// A reference match: true only if this exact image is stored under its ComponentId.
		/// </summary>
		public bool Contains(MemoryImage memoryImage)
		{
			if (memoryImage == null) return false;
			return this.Dictionary[memoryImage.ComponentId] == memoryImage;
		}

		public bool Contains(string componentId)
		{
			return this.Dictionary.Contains(componentId);
		}

		/// <summary>
		/// Removing by image removes nothing when another image holds that ComponentId; Remove by
		/// id removes whatever is there.
		/// </summary>
		public void Remove(MemoryImage memoryImage)
		{
			if (Contains(memoryImage))
			{
				this.Dictionary.Remove(memoryImage.ComponentId);
			}
		}

		public void Remove(string componentId)
		{
			this.Dictionary.Remove(componentId);
		}
		
		public MemoryImage this[string componentId]
		{
			get
			{
				return this.Dictionary[componentId] as MemoryImage;
			}
		}
	}
}
