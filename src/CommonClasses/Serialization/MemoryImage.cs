/*
 * Serializable snapshot of one component: its non-empty id, one MemoryEntry per co-memory object
 * keyed by comemory id, and images of inner components keyed by their ComponentId.
 * MemorizationManager.Remember fills ComemoryEntries and Restore reads them.
 */
using System;
using Special.CommonClasses;

namespace Special.CommonClasses.Serialization
{
	[Serializable]
	public class MemoryImage
	{
		private string componentId;

		private MemoryEntryCollection comemoryEntries = new MemoryEntryCollection();
		private MemoryImageCollection innerImages = new MemoryImageCollection();

		public MemoryImage(string compoentId)
		{
			if (StringOperations.IsEmpty(compoentId)) throw new ArgumentEmptyStringException("compoentId");

			this.componentId = compoentId;
		}
		
		public string ComponentId
		{
			get
			{
				return this.componentId;
			}
		}

		public MemoryEntryCollection ComemoryEntries
		{
			get
			{
				return this.comemoryEntries;
			}
		}

		public MemoryImageCollection InnerImages
		{
			get
			{
				return this.innerImages;
			}
		}
	}
}
