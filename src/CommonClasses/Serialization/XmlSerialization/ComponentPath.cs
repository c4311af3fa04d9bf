/*
 * Presents a list of entries as a dotted path from a root record. With entries named Customer and
 * Address, GetPath returns Customer.Address; with no entries it returns an empty string and Target
 * returns null.
 */
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ComponentPath
	public class ComponentPath:IEnumerable
	{
		private ObjectEntryInfoCollection pathElmnts;

		public ComponentPath(ObjectEntryInfoCollection pathElmnts)
		{
			this.pathElmnts = pathElmnts;
		}

		public IEnumerator GetEnumerator()
		{
			return pathElmnts.GetEnumerator();
		}

		public string GetPath()
		{
			string s = "";
			if(pathElmnts.Count>0)
			{
				for(int i=0; i<pathElmnts.Count-1;i++)
				{
					s += (pathElmnts[i].Name + '.');
				}
				s += pathElmnts[pathElmnts.Count-1].Name;
			}
			return s;
		}

		public ObjectEntryInfo Target
		{
			get
			{
				if(pathElmnts.Count>0)
					return pathElmnts[pathElmnts.Count-1];
				return null;
			}
		}

		public override string ToString()
		{
			return GetPath();
		}
	}
	#endregion ComponentPath
}
