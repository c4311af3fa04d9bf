namespace Special.DataServices
{
	/// <summary>
	/// Called with the proposed name before an item is renamed; setting e.Cancel vetoes it.
	/// </summary>
	public delegate void NameChangingEventHandler( IFolderItem sender, string name, CancelEventArgs e );
}
