namespace Special.DataServices
{
	/// <summary>
	/// Called when an item is added to or removed from a folder's collection.
	/// </summary>
	public delegate void FolderItemCollectionChanged( object sender, FolderItemCollection collection, IFolderItem folderItem );
}
