using System;

namespace Special.DataServices
{
	/// <summary>
	/// A named item that a folder holds, sorted by its priority.
	/// </summary>
	public interface IFolderItem
	{
		string Name { get; }
		FolderItemPriority Priority { get; }
		event NameChangingEventHandler NameChanging;
		event EventHandler PriorityChanged;
	}
}
