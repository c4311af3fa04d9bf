namespace Special.DataServices
{
	/// <summary>
	/// A folder item that belongs to one folder at most.
	/// </summary>
	public interface IUniqueFolderItem : IFolderItem
	{
		Folder Folder { get; set; }
	}
}
