/*
 * Builds a CollectionBase that accepts only non-null items assignable to the type a derived class
 * names through ItemType. OnValidate rejects all other items with ArgumentException. The
 * collection serializes itself as an item array plus a count. The constructors can call
 * OnValidate, so ItemType must not rely on anything that a derived constructor sets.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

namespace Special.Collections
{
	public abstract class TypedCollection : CollectionBase, ISerializable
	{
		protected TypedCollection () : base()
		{
		}

		public TypedCollection (object[] elements) : this ()
		{
			// Each element goes through List, so CollectionBase validates it before adding it.
			foreach (object element in elements)
				List.Add (element);
		}

		public TypedCollection (ICollection collection) : this ()
		{
			if ( collection == null )
				throw new ArgumentNullException ("collection");

			// Every element is checked before any is stored, so one bad element leaves the
			// collection empty rather than half-filled.
			foreach (object element in collection)
				OnValidate (element);

			InnerList.AddRange (collection);
		}

		protected TypedCollection (SerializationInfo info, StreamingContext context) : this()
		{
			object[] objects = info.GetValue ("_items", typeof(object)) as object[];
			int count = (int)info.GetValue ("_count", typeof(object));

			// Restores the items through InnerList, which bypasses the CollectionBase hooks.
			InnerList.AddRange (objects);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("_items", base.InnerList.ToArray ());
			info.AddValue ("_count", base.InnerList.Count);
		}

		#region ICollection Implementation

		public object SyncRoot
		{
			get
			{
				return base.InnerList.SyncRoot;
			}
		}

		#endregion

		protected abstract Type ItemType
		{
			get;
		}

		protected override void OnValidate (object element)
		{
			if ( ( element == null ) || ! ItemType.IsAssignableFrom ( element.GetType () ) )
			{
				throw new ArgumentException
				(
					GetType().ToString() + " cannot contain '" +
					( element == null ? "<null>" : element.ToString () ) +
					"'. It can only contain objects of " +
					ItemType.ToString() + " type"
				);
			}

			base.OnValidate (element);
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)List).CopyTo(array, index);
		}
	}
}
