/*
 * Models the named entries of a ComponentInfo and the list that holds them. An entry is either a
 * value or a reference, and the XmlInclude attributes let XmlSerializer handle both through this
 * base type. A list created with an owner sets each inserted entry's Owner to itself and clears it
 * on removal, which is how ComponentOwner climbs from an entry to its record; a list without an
 * owner leaves Owner as it was.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ObjectEntryInfo
	[Serializable]
	[XmlInclude(typeof(ValueEntryInfo))]
	[XmlInclude(typeof(ReferenceEntryInfo))]
	public abstract class ObjectEntryInfo
	{
		private string name;

		/// <summary>
		/// Not serialized, so after binary deserialization the back link is null until the entry is
		/// inserted into an owned list again.
		/// </summary>
		[NonSerialized()]
		protected ObjectEntryInfoCollection owner;

		public ObjectEntryInfo()
		{
		}

		public ObjectEntryInfo(string name)
		{
			this.name = name;
		}

		[XmlAttribute()]
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		[XmlIgnore()]
		internal ObjectEntryInfoCollection Owner
		{
			get{return owner;}
			set{owner = value;}
		}

		/// <summary>
		/// Null when the entry is not in an owned list.
		/// </summary>
		public ComponentInfo ComponentOwner
		{
			get
			{
				if (Owner != null)
				{
					return Owner.Owner;
				}
				return null;
			}
		}
	}
	#endregion ObjectEntryInfo

	#region ObjectEntryInfoCollection
	[Serializable()]
	public class ObjectEntryInfoCollection : CollectionBase
	{
		/// <summary>
		/// Not serialized either; a deserialized list has no owner and therefore sets no back
		/// links.
		/// </summary>
		[NonSerialized()]
		private ComponentInfo owner;

		public ObjectEntryInfoCollection()
		{
		}

		public ObjectEntryInfoCollection(ComponentInfo owner)
		{
			this.owner = owner;
		}

		public ComponentInfo Owner
		{
			get{return owner;}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			ObjectEntryInfo info = value as ObjectEntryInfo;
			if (info != null && Owner != null)
			{
				info.Owner = this;
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			ObjectEntryInfo info = value as ObjectEntryInfo;
			if (info != null && Owner != null)
			{
				info.Owner = null;
			}
		}

		public void Add(ObjectEntryInfo objectEntryInfo)
		{
			List.Add(objectEntryInfo);
		}

		public void Insert(int index, ObjectEntryInfo objectEntryInfo)
		{
			List.Insert(index, objectEntryInfo);
		}

		public bool Contains(ObjectEntryInfo objectEntryInfo)
		{
			return List.Contains(objectEntryInfo);
		}

		public void Remove(ObjectEntryInfo objectEntryInfo)
		{
			List.Remove(objectEntryInfo);
		}

		public void RemoveLast()
		{
			// Does nothing on an empty list.
			if(Count>0)
				List.RemoveAt(Count-1);
		}

		public ObjectEntryInfo this[int index]
		{
			get{return List[index] as ObjectEntryInfo;}
		}

		/// <summary>
		/// Linear search by exact name; the first match wins and a missing name gives null.
		/// </summary>
		public ObjectEntryInfo this[string name]
		{
			get
			{
				foreach(ObjectEntryInfo info in this)
				{
					if(info.Name == name)
						return info;
				}
				return null;
			}
		}

		public void Sort(IComparer comparer)
		{
			// Sorting InnerList bypasses the insert and remove hooks, so the entries' owners stay
			// unchanged.
			InnerList.Sort(comparer);
		}
	}
	#endregion ObjectEntryInfoCollection
}
