using System.Collections;

namespace Special.DataServices
{
	internal class PriorityComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IFolderItem item1 = x as IFolderItem;
			IFolderItem item2 = y as IFolderItem;
			if (item1 == null || item2 == null)
			{
				return 0;
			}
			if (item1 == item2)
			{
				return 0;
			}
			// Lower Priority sorts first: priority 1 comes before 5. Equal priorities and non-items
			// compare as equal.
			if (item1.Priority < item2.Priority)
			{
				return -1;
			}
			if (item1.Priority > item2.Priority)
			{
				return 1;
			}
			return 0;
		}
	}
}
