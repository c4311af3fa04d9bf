/*
 * Gives each distinct object a sequential id starting at 1 and keeps the reverse map, so an id can
 * be turned back into its object.
 */
using System;
using System.Collections;

namespace Special.CommonClasses.Serialization
{
	public class ObjectIDGenerator
	{
		private Hashtable objectToId = new Hashtable();
		private Hashtable idToObject = new Hashtable();

		public ObjectIDGenerator()
		{
		}

		public int GetID(object value)
		{
			if (objectToId.ContainsKey(value))
			{
				return (int)objectToId[value];
			}

			// Ids are never removed, so Count + 1 is the next unused id: the third new object gets
			// 3.
			int id = objectToId.Count + 1;
			objectToId.Add(value, id);
			idToObject.Add(id, value);

			return id;
		}

		public bool ContainsObject(object value)
		{
			return objectToId.Contains(value);
		}

		public object GetObjectByID(int id)
		{
			return idToObject[id];
		}

		public int LastID
		{
			get {return objectToId.Count;}
		}

		public bool ContainsID(int id)
		{
			return id > 0 && id <= LastID;
		}
	}
}
