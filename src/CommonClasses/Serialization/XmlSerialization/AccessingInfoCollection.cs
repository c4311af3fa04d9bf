/*
 * Typed list of AccessingInfo items built on CollectionBase. Every change and lookup goes through
 * List, so CollectionBase's validation and notification hooks run, and the indexer is read-only.
 */
using System;
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	public class AccessingInfoCollection : CollectionBase
	{
		public AccessingInfoCollection() {}

		public void Add(AccessingInfo accessingInfo)
		{
			List.Add(accessingInfo);
		}
		public void Insert(int index, AccessingInfo accessingInfo)
		{
			List.Insert(index, accessingInfo);
		}
		public bool Contains(AccessingInfo accessingInfo)
		{
			return List.Contains(accessingInfo);
		}
		public void Remove(AccessingInfo accessingInfo)
		{
			List.Remove(accessingInfo);
		}

		public AccessingInfo this[int index]
		{
			get {return List[index] as AccessingInfo;}
		}
	}
}
