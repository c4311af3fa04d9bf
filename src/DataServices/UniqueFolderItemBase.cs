using System;
using System.Collections.Generic;

namespace Special.DataServices
{
	/// <summary>
	/// Represents a folder item that should by unique, i.e. can be contained in only one folder.
	/// </summary>
	public class UniqueFolderItemBase : FolderItemBase, IUniqueFolderItem
	{
		/// <summary>
		/// Null while the item belongs to no folder; kept in step with that folder's Items by the
		/// Folder setter.
		/// </summary>
		private Folder folder;

		/// <summary>
		/// Initialize a new instance of the <see cref="UniqueFolderItemBase"/> class with a name.
		/// </summary>
		/// <param name="name">The name of a new <see cref="UniqueFolderItemBase"/>.</param>
		public UniqueFolderItemBase(string name) : base(name)
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="UniqueFolderItemBase"/> class.
		/// </summary>
		public UniqueFolderItemBase()
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="UniqueFolderItemBase"/> class with a name and a containing folder.
		/// </summary>
		/// <param name="name">The name of a new <see cref="UniqueFolderItemBase"/>.</param>
		/// <param name="folder">The folder that contains an item during its creation.</param>
		public UniqueFolderItemBase(string name, Folder folder) : base(name)
		{
			Folder = folder;
		}

		/// <summary>
		/// Returns or sets folder which contains an item.
		/// </summary>
		public Folder Folder
		{
			get
			{
				return folder;
			}
			set
			{
				// Assigning the current folder again does nothing and raises no event. Setting
				// null removes the item from its folder without adding it anywhere.
				if (folder != value)
				{
					OnFolderChangingPrivate(value);
					folder = value;
					OnFolderChangedPrivate();
				}
			}
		}

		/// <summary>
		/// Detaches from the old folder before the field changes, so the removal runs while the
		/// item still reports its old folder. When the new folder's collection moves the item, it
		/// has already taken it out of the old one.
		/// </summary>
		private void OnFolderChangingPrivate(Folder newFolder)
		{
			if (folder != null && folder.Items.Contains(this))
			{
				folder.Items.Remove(this);
			}
			OnFolderChanging(newFolder);
		}

		/// <summary>
		/// This method is called when <see cref="Folder"/> property is going to be changed to newFolder.
		/// </summary>
		/// <param name="newFolder">New value of folder item.</param>
		protected virtual void OnFolderChanging(Folder newFolder)
		{
		}

		/// <summary>
		/// Occurs when an item was moved from one folder to another.
		/// </summary>
		public event EventHandler FolderChanged;

		private void OnFolderChangedPrivate()
		{
			if (folder != null)
			{
				// When the collection itself sets Folder during insertion, the item is already in
				// the list; this check stops it being added twice.
				if (!folder.Items.Contains(this))
				{
					folder.Items.Add(this);
				}
			}
			OnFolderChanged();
		}

		/// <summary>
		/// This method is called when <see cref="Folder"/> property was changed to new value.
		/// </summary>
		protected virtual void OnFolderChanged()
		{
			if (FolderChanged != null)
			{
				FolderChanged(this, EventArgs.Empty);
			}
		}
	}
}
