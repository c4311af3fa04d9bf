/*
 * Wraps a list that the derived class supplies through the List property and exposes it as a
 * read-only, fixed-size IList. Reads, lookups, copying and enumeration are forwarded to that list.
 * Every member that would add, insert, replace, remove or clear throws NotSupportedException.
 * Apart from Count and CopyTo, the members are explicit interface implementations, reachable only
 * through IList or ICollection.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public abstract class FixedCollection : IList
	{
		protected abstract IList List
		{
			get;
		}

		#region IList Implementation

		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		object IList.this[int index]
		{
			get
			{
				return List[index];
			}
			set
			{
				throw new NotSupportedException ();
			}
		}

		void IList.RemoveAt (int index)
		{
			throw new NotSupportedException ();
		}

		void IList.Insert (int index, object value)
		{
			throw new NotSupportedException ();
		}

		void IList.Remove (object value)
		{
			throw new NotSupportedException ();
		}

		bool IList.Contains (object value)
		{
			return List.Contains (value);
		}

		void IList.Clear ()
		{
			throw new NotSupportedException ();
		}

		int IList.IndexOf (object value)
		{
			return List.IndexOf (value);
		}

		int IList.Add (object value)
		{
			throw new NotSupportedException ();
		}

		bool IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region ICollection Implementation

		/// <summary>
		/// Reports false whatever the wrapped list reports.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
				return List.Count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			List.CopyTo(array, index);
		}

		object ICollection.SyncRoot
		{
			get
			{
				return List.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}

		#endregion
	}
}
