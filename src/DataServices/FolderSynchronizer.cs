/*
 * Holds a table from folders to viewer objects, filled by subclasses through Sinchronize, and
 * listens only to the root folder's Changed event; each time it fires, the entry for the sending
 * folder is looked up and passed back to Sinchronize.
 */
using System;
using System.Collections;

namespace Special.DataServices
{
	public abstract class FolderSynchronizer
	{
		private Folder rootFolder;
		private Hashtable hash = new Hashtable();

		public FolderSynchronizer(Folder rootFolder)
		{
			if (rootFolder == null)
			{
				throw new ArgumentNullException("rootFolder");
			}
			this.rootFolder = rootFolder;
			rootFolder.Items.Changed += new FolderItemCollectionChanged(Items_Changed);
		}

		protected void Sinchronize(Folder folder, object viewer)
		{
			hash[folder] = viewer;
		}

		private void Items_Changed(object sender, FolderItemCollection collection, IFolderItem item)
		{
			Folder folder = sender as Folder;
			object viewer = hash[folder];
			Sinchronize(folder, viewer);
		}
	}
}
