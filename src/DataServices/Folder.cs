using System;
using Special.CommonClasses;

namespace Special.DataServices
{
	/// <summary>
	/// Represents a folder and all its child objects.
	/// </summary>
	[Serializable]
	public class Folder : UniqueFolderItemBase
	{
		private FolderItemCollection folderItems;
		private FolderCollection folders;

		/// <summary>
		/// Initialize a new instance of the <see cref="Folder"/> class with a name.
		/// </summary>
		/// <param name="name">The name of a new <see cref="Folder"/>.</param>
		public Folder(string name) : base(name)
		{
			// Items must exist before the FolderCollection view is built over it. The collection
			// constructor accepts this folder only while Items is still null, so one folder gets
			// exactly one collection.
			folderItems = new FolderItemCollection(this);
			// Subscribed here so every insertion into this folder, however it is made, passes the
			// duplicate-name check below.
			folderItems.Adding += new FolderItemCollectionChanged(folderItems_Adding);
			folders = new FolderCollection(folderItems);
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="Folder"/> class.
		/// </summary>
		public Folder() : this((string)null)
		{
		}

		/// <summary>
		/// Collection of contained items.
		/// </summary>
		public FolderItemCollection Items
		{
			get
			{
				return folderItems;
			}
		}

		/// <summary>
		/// Returns a collection of contained <see cref="Folder"/> items.
		/// </summary>
		public FolderCollection Folders
		{
			get
			{
				return folders;
			}
		}

		/// <summary>
		/// Adds an item to the <paramref name="path"/> specifed.
		/// If the specified folders of <paramref name="path"/> are not exists they will be created.
		/// </summary>
		/// <param name="path">The path to add <paramref name="item"/>.</param>
		/// <param name="item">Item to add.</param>
		public void Add(string path, IFolderItem item)
		{
			// An empty path adds directly here; a null path goes on to FolderPath, which rejects
			// it as an incorrect path.
			if (path == String.Empty)
			{
				Items.Add(item);
				return;
			}
			
			// The path names the target folder, not the item: "[a][b]" puts the item inside folder
			// b within a, creating a and b if missing.
			FolderPath.AddItem(this, path, item);
		}

		/// <summary>
		/// Adds an item to the <paramref name="path"/> specifed.
		/// If the specified folders of <paramref name="path"/> are not exists the <paramref name="createNotExistedFolders"/> specifies whether the not existed folders should be created.
		/// </summary>
		/// <param name="path">The path to add <paramref name="item"/>.</param>
		/// <param name="item">Item to add.</param>
		/// <param name="createNotExistedFolders">If set to true the not existed folders in <paramref name="path"/> are created.</param>
		public void Add(string path, IFolderItem item, bool createNotExistedFolders)
		{
			if (path == String.Empty)
			{
				Items.Add(item);
				return;
			}

			FolderPath.AddItem(this, path, item, createNotExistedFolders);
		}

		/// <summary>
		/// Insert an item to the <paramref name="path"/> specifed.
		/// If the specified folders of <paramref name="path"/> are not exists the <paramref name="createNotExistedFolders"/> specifies whether the not existed folders should be created.
		/// </summary>
		/// <param name="path">The path to add <paramref name="item"/>.</param>
		/// <param name="index">Specifies index in collection that will have <paramref name="item"/> after operation done.</param>
		/// <param name="item">Item to add.</param>
		/// <param name="createNotExistedFolders">If set to true the not existed folders in <paramref name="path"/> are created.</param>
		public void Insert(string path, int index, IFolderItem item, bool createNotExistedFolders)
		{
			// The collection re-sorts by priority after inserting, so the item's final position
			// follows its priority.
			FolderPath.Insert(this, path, index, item, createNotExistedFolders);
		}

		/// <summary>
		/// Indicates whether item with the specifed path is in the current folder.
		/// </summary>
		/// <param name="path"><see cref="IFolderItem"/> path.</param>
		/// <returns>True if folder contins an item with that path, otherwise false.</returns>
		public bool Contains(string path)
		{
			return FolderPath.Contains(this, path);
		}

		private void folderItems_Adding(object sender, FolderItemCollection collection, IFolderItem folderItem)
		{
			// Contains(string) also resolves bracketed paths, not only direct children. Null and
			// empty names are exempt, so any number of unnamed items may share a folder.
			if (folderItems.Contains(folderItem.Name) && folderItem.Name != null && folderItem.Name != "")
			{
				throw new ArgumentException(String.Format("Folder already contain element named '{0}'", folderItem.Name));
			}
		}
	}
}
