/*
 * Builds the dotted entry path from the top-level record down to a given record by climbing
 * owners. Example: C is held by entry Address of B, B by entry Customer of A, and A by no entry;
 * the result is Customer.Address, and a top-level record gives an empty string.
 */
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ObjectGraphNavigator
	public class ObjectGraphNavigator
	{
		private ObjectGraphInfo objectGraphInfo;

		public ObjectGraphNavigator(ObjectGraphInfo objectGraphInfo)
		{
			this.objectGraphInfo = objectGraphInfo;
		}

		public ObjectGraphInfo ObjectGraphInfo
		{
			get{return objectGraphInfo;}
		}

		public string GetPathFromTopLevel(ComponentInfo componentInfo)
		{
			ArrayList names = new ArrayList();
			ComponentInfo current = componentInfo;
			while(current != null)
			{
				// Climbing stops at the first record whose Owner is not an ObjectEntryInfo.
				ObjectEntryInfo refEntry = current.Owner as ObjectEntryInfo;
				if(refEntry == null)
					break;
				names.Add(refEntry.Name);
				current = refEntry.ComponentOwner;
			}
			string path = "";
			int count = names.Count;
			for(int i=count-1; i>=0; i--)
			{
				path += names[i];
				if(i>0)
					path += '.';
			}
			return path;
		}
	}
	#endregion ObjectGraphNavigator

}
