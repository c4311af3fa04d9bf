namespace Special.DataServices
{
	/// <summary>
	/// Lower values sort first in a folder. Items start as Intermediate.
	/// </summary>
	public enum FolderItemPriority
	{
		High,
		Intermediate,
		Low
	}
}
