/*
 * Saves and restores the state of an object graph as a MemoryImage. Both directions first collect
 * the root, if it is IMemorizable, and every object reachable through GetComemoryObjects. They
 * then make three passes over that set: a Before hook on all, the save or restore on each, and an
 * After hook on all. Entries are matched to objects by MemorizingComponentId, so ids must stay the
 * same between Remember and Restore.
 */
using System.Collections;

using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	public class MemorizationManager
	{
		public MemorizationManager()
		{
		}

		public MemoryImage Remember(IMemorizationRoot root)
		{
			if (root == null) throw new System.ArgumentNullException("root");
			if (StringOperations.IsEmpty(root.MemorizingComponentId)) throw new System.ArgumentException("Given IMemorizationRoot returned empty MemorizingComponentId.", "root");

			ArraySet rememberedObjects = new ArraySet();
			// The hashtable, keyed by component id, is shared across the whole recursion so each
			// object is collected once.
			CollectComemoryObjects(root, rememberedObjects, new Hashtable());

			MemoryImage memoryImage = new MemoryImage(root.MemorizingComponentId);

			// BEFORE
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				currentObject.BeforeRememberingState();
			}

			MemoryEntry entry;

			// REMEMBER
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				entry = new MemoryEntry(currentObject.MemorizingComponentId);
				currentObject.RememberState(entry);
				memoryImage.ComemoryEntries.Add(entry);
			}

			// AFTER
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				currentObject.AfterRememberingState();
			}

			return memoryImage;
		}

		public void Restore(IMemorizationRoot root, MemoryImage memoryImage)
		{
			if (root == null) throw new System.ArgumentNullException("root");
			if (memoryImage == null) throw new System.ArgumentNullException("memoryImage");
			if (StringOperations.IsEmpty(root.MemorizingComponentId)) throw new System.ArgumentException("Given IMemorizationRoot returned empty MemorizingComponentId.", "root");

			ArraySet rememberedObjects = new ArraySet();
			CollectComemoryObjects(root, rememberedObjects, new Hashtable());

			// BEFORE
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				currentObject.BeforeRestoringState();
			}

			MemoryEntry entry;
			// RESTORE
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				// Entries are found by component id, not by position, so the order of entries in
				// the image does not matter.
				entry = memoryImage.ComemoryEntries[currentObject.MemorizingComponentId];
				currentObject.RestoreState(entry);
			}

			// AFTER
			foreach(IMemorizable currentObject in rememberedObjects)
			{
				currentObject.AfterRestoringState();
			}
		}

		/// <summary>
		/// Walks depth-first: the root first, then each co-memory object followed by its own
		/// co-memory objects. Example: root R returning [A, B], with A returning [B], collects R,
		/// A, B; the second B is skipped as already seen.
		/// </summary>
		private void CollectComemoryObjects(IMemorizationRoot root, ArraySet rememberedObjects, Hashtable rememberedObjectsHash)
		{
			// collecting from root
			if (root is IMemorizable)
			{
				rememberedObjects.Add(root);
			}

			IMemorizable[] coMemoryObjects = root.GetComemoryObjects();
			if (coMemoryObjects == null || coMemoryObjects.Length == 0) return;
			
			object currentObjectValue;

			foreach(IMemorizable currentObject in coMemoryObjects)
			{
				if (currentObject != null)
				{
					currentObjectValue = rememberedObjectsHash[currentObject.MemorizingComponentId];
					// An id already seen is accepted for the same object, which also ends cycles,
					// but a different object with that id throws.
					if (currentObjectValue != null)
					{
						if (currentObjectValue != currentObject)
						{
							throw new MemorizationException("Dublication of ComemoryId values for different comemory objects.");
						}
						continue;
					}
					rememberedObjects.Add(currentObject);
					rememberedObjectsHash.Add(currentObject.MemorizingComponentId, currentObject);

					CollectComemoryObjects(currentObject, rememberedObjects, rememberedObjectsHash);
				}
			}
		}
	}
}
