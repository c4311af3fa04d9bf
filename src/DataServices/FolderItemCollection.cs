/*
 * Keeps the items of one folder in a list that rejects anything not an IFolderItem and any second
 * item with the same non-empty name, stays ordered by Priority, and raises Adding, Added,
 * Removing, Removed and Changed with the owning folder as sender. Inserts and removals run through
 * the CollectionBase hooks: OnInsert checks names, raises Adding and takes a unique item out of
 * its previous folder, and OnInsertComplete sets the item's Folder, re-sorts and raises the
 * after-events. While an item is listed, its NameChanging and PriorityChanged events are watched,
 * so a clashing rename is cancelled and a priority change re-sorts the list.
 */
using System;
using System.Collections;

namespace Special.DataServices
{
	[Serializable]
	public class FolderItemCollection : CollectionBase
	{
		const string folderContainsItemWithTheSameName = "folder already contains item with the same name";
		Folder ownerFolder;

		public FolderItemCollection()
		{
		}
		/// <summary>
		/// Must run while the owner's Items still returns null, as it does inside Folder's
		/// constructor before the field is assigned; a folder that already has a collection is
		/// refused, so each folder owns at most one.
		/// </summary>
		internal FolderItemCollection(Folder ownerFolder)
		{
			if (ownerFolder == null)
			{
				throw new ArgumentNullException("ownerFolder");
			}
			if (ownerFolder.Items != null)
			{
				throw new ArgumentException("folder already have items collection", "ownerFolder");
			}
			this.ownerFolder = ownerFolder;
		}

		public Folder OwnerFolder
		{
			get
			{
				return ownerFolder;
			}
		}

		public object SyncRoot
		{
			get
			{
				return ((ICollection)List).SyncRoot;
			}
		}

		/// <summary>
		/// Cleared around compound steps so that the Changed raised by nested calls such as
		/// OnAdded, OnRemoved and Sort is swallowed and one Changed follows the step; it is a flag,
		/// not a counter, so the first AllowChangedEvent re-enables it.
		/// </summary>
		private bool allowChangedEvent = true;
		protected void SuppressChangedEvent()
		{
			allowChangedEvent = false;
		}
		protected void AllowChangedEvent()
		{
			allowChangedEvent = true;
		}

		public event FolderItemCollectionChanged Changed;
		protected virtual void OnChanged()
		{
			if (allowChangedEvent && Changed != null)
			{
				Changed(ownerFolder, this, null);
			}
		}
		public event FolderItemCollectionChanged Adding;
		protected virtual void OnAdding(IFolderItem folderItem)
		{
			if (Adding != null)
			{
				Adding(ownerFolder, this, folderItem);
			}
		}
		public event FolderItemCollectionChanged Added;
		protected virtual void OnAdded(IFolderItem folderItem)
		{
			if (Added != null)
			{
				Added(ownerFolder, this, folderItem);
			}
			OnChanged();
		}
		public event FolderItemCollectionChanged Removing;
		protected virtual void OnRemoving(IFolderItem folderItem)
		{
			if (Removing != null)
			{
				Removing(ownerFolder, this, folderItem);
			}
		}
		public event FolderItemCollectionChanged Removed;
		protected virtual void OnRemoved(IFolderItem folderItem)
		{
			if (Removed != null)
			{
				Removed(ownerFolder, this, folderItem);
			}
			OnChanged();
		}

		/// <summary>
		/// Replacing an item through the IList indexer is refused, so contents change only by
		/// insert and remove, which keep the name checks, owner and handlers in step.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			throw new NotSupportedException();
		}

		protected override void OnInsert(int index, object value)
		{
			// CollectionBase calls OnValidate before this hook, and it has already rejected
			// non-IFolderItem values, so this cast does not yield null.
			IFolderItem folderItem = value as IFolderItem;
			// The duplicate check runs before Adding; items with a null or empty name never clash.
			if (CheckIdentialNames(folderItem, folderItem.Name))
			{
				throw new ArgumentException(String.Format("{0} [name = '{1}']", folderContainsItemWithTheSameName, folderItem.Name), "folderItem.Name");
			}
			SuppressChangedEvent();
			// Changed is allowed again even when an Adding handler refuses the item.
			try
			{
				OnAdding(folderItem);
				// A unique item is first taken out of its previous folder, so it is never listed in
				// two folders at once. An item whose Folder is already this one was moved by its
				// Folder setter, which has taken it out.
				if (folderItem is IUniqueFolderItem && ownerFolder != null)
				{
					IUniqueFolderItem uniqueItem = folderItem as IUniqueFolderItem;
					if (uniqueItem.Folder != null && uniqueItem.Folder != ownerFolder)
					{
						uniqueItem.Folder.Items.Remove(folderItem);
					}
				}
				base.OnInsert(index, value);
			}
			finally
			{
				AllowChangedEvent();
			}
		}
		/// <summary>
		/// Runs with the item already in the inner list, so the Folder setter's own Contains check
		/// finds it and does not add it a second time.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			IFolderItem folderItem = value as IFolderItem;
			if (folderItem is IUniqueFolderItem && ownerFolder != null)
			{
				(folderItem as IUniqueFolderItem).Folder = ownerFolder;
			}
			SuppressChangedEvent();
			// Sorting can move the new item off the requested index: inserting a priority 5 item
			// at index 0 of [1, 1] gives [5, 1, 1], which sorts to [1, 1, 5].
			Sort();

			OnAdded(folderItem);
			
			base.OnInsertComplete(index, value);
			AllowChangedEvent();
			// With the flag restored, exactly one Changed is raised for the whole insert.
			OnChanged();
			
			folderItem.NameChanging += new NameChangingEventHandler(folderItem_NameChanging);
			folderItem.PriorityChanged += new EventHandler(folderItem_PriorityChanged);
		}
		protected override void OnRemove(int index, object value)
		{
			// Removing is raised while the item is still in the list at its index.
			OnRemoving(value as IFolderItem);
			base.OnRemove(index, value);
		}
		protected override void OnRemoveComplete(int index, object value)
		{
			IFolderItem folderItem = value as IFolderItem;
			// Suppressed so the Changed from OnRemoved is folded into the single one raised at the
			// end.
			SuppressChangedEvent();
			OnRemoved(folderItem);
			
			base.OnRemoveComplete(index, value);
			
			// Unsubscribing with a new delegate works because delegates compare equal by target
			// and method.
			folderItem.NameChanging -= new NameChangingEventHandler(folderItem_NameChanging);
			folderItem.PriorityChanged -= new EventHandler(folderItem_PriorityChanged);
			AllowChangedEvent();
			OnChanged();
		}

		/// <summary>
		/// Clear does not pass through OnRemove, so the items' handlers are detached here.
		/// </summary>
		protected override void OnClear()
		{
			// Clearing raises none of the Removing, Removed or Changed events.
			foreach(IFolderItem folderItem in this)
			{
				folderItem.NameChanging -= new NameChangingEventHandler(folderItem_NameChanging);
				folderItem.PriorityChanged -= new EventHandler(folderItem_PriorityChanged);
			}
			base.OnClear();
		}

		protected override void OnValidate(object value)
		{
			if (!(value is IFolderItem))
			{
				throw new ArgumentException("item should implement Special.DataServices.IFolderItem");
			}

			base.OnValidate(value);
		}

		public int Add(IFolderItem folderItem)
		{
			List.Add(folderItem);
			// Returns the position after the sort, which need not be the end of the list.
			return IndexOf(folderItem);
		}
		public int IndexOf(IFolderItem folderItem)
		{
			return List.IndexOf(folderItem);
		}
		public bool Contains(IFolderItem folderItem)
		{
			return List.Contains(folderItem);
		}
		public bool Contains(string folderItemName)
		{
			// Goes through the string indexer, so a bracketed path can find an item in a nested
			// folder as well.
			return this[folderItemName] != null;
		}
		public void Remove(IFolderItem folderItem)
		{
			List.Remove(folderItem);
		}
		public void Insert(int index, IFolderItem folderItem)
		{
			List.Insert(index, folderItem);
		}
		public IFolderItem this[int index]
		{
			get
			{
				return List[index] as IFolderItem;
			}
		}
		public IFolderItem this[string folderItemPath]
		{
			get
			{
				// serch in current folder
				foreach(IFolderItem item in this)
				{
					if (item.Name == folderItemPath)
					{
						return item;
					}
				}
				// When no direct child has the name, the string is tried as a bracketed path: text
				// with no bracket segment gives null, but a path whose middle folder is missing or
				// is not a folder throws ArgumentException instead.
				if (ownerFolder != null)
				{
					return FolderPath.GetItem(ownerFolder, folderItemPath);
				}
				return null;
			}
		}

		private void folderItem_NameChanging(IFolderItem sender, string name, CancelEventArgs e)
		{
			if (CheckIdentialNames(sender, name))
			{
				// Cancelling leaves the item's old name in place when another item already holds
				// the new one.
				e.Cancel = true;
				e.Reason = folderContainsItemWithTheSameName;
			}
		}
		/// <summary>
		/// Names compare with ==, which is case-sensitive and ordinal; the item itself is skipped
		/// so it never clashes with its own name.
		/// </summary>
		protected bool CheckIdentialNames(IFolderItem item, string name)
		{
			if (name == null || name.Length == 0)
			{
				return false;
			}
			foreach(IFolderItem folderItem in this)
			{
				if (folderItem.Name == name && folderItem != item)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An insertion sort, which is stable: items of equal priority keep the order in which
		/// they were added or inserted.
		/// </summary>
		protected void Sort()
		{
			// Example with priorities [3, 1, 3]: at i = 1 the 1 moves ahead of the 3, giving [1,
			// 3, 3]; at i = 2 the comparison 3 > 3 fails, so the last 3 stays after the first.
			for (int i = 1; i < InnerList.Count; i++)
			{
				object item = InnerList[i];
				int j = i;
				for (; j > 0 && priorityComparer.Compare(InnerList[j - 1], item) > 0; j--)
				{
					// Writes go straight to InnerList, which bypasses OnSet, so reordering does
					// not hit its NotSupportedException.
					InnerList[j] = InnerList[j - 1];
				}
				InnerList[j] = item;
			}
			// Suppressed while called from OnInsertComplete; from a priority change it raises
			// Changed directly.
			OnChanged();
		}
		/// <summary>
		/// The comparer keeps no state, so one instance serves every collection.
		/// </summary>
		static PriorityComparer priorityComparer = new PriorityComparer();
		private void folderItem_PriorityChanged(object sender, EventArgs e)
		{
			Sort();
		}

	}
}
