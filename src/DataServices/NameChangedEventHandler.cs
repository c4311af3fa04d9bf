/*
 * Declares a handler type whose only argument is the folder item.
 */
namespace Special.DataServices
{
	public delegate void NameChangedEventHandler( IFolderItem sender );
}
