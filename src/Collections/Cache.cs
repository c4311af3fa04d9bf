/*
 * Caches objects by key but holds them only through WeakReference, so a cached object can still be
 * collected. Entries live in a Multimap: a single key is stored as given, and several keys are
 * combined into one composite key. A lookup that meets a collected object removes its entry and
 * answers as if the entry were absent. RemoveDeadObjects sweeps out all such entries at once.
 * Every add, remove, lookup and sweep locks SyncRoot, which is the multimap's own lock object.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public class Cache : ICache
	{
		private Multimap multimap = new Multimap();

		public Cache()
		{
		}

		#region ICollection Implementation

		public bool IsSynchronized
		{
			get
			{
				return true;
			}
		}

		public int Count
		{
			get
			{
				return multimap.Count;
			}
		}

		public void CopyTo (Array array, int index)
		{
			multimap.CopyTo (array, index);
		}

		#endregion

		#region IEnumerable Implementation

		public object SyncRoot
		{
			get
			{
				return multimap.SyncRoot;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return null;
		}

		#endregion

		#region ICache Implementation

		/// <summary>
		/// Multimap.Add throws when the key is already present, even if its object has been
		/// collected, until a lookup or a sweep removes that entry.
		/// </summary>
		public void Add (object instance, params object[] key)
		{
			lock (SyncRoot)
			{
				multimap.Add
				(
					new WeakReference (instance),
					key
				);
			}
		}

		public void Add(object instance, object key)
		{
			lock (SyncRoot)
			{
				multimap.Add
				(
					new WeakReference (instance),
					key
				);
			}
		}

		public bool Contains (params object[] key)
		{
			lock (SyncRoot)
			{
				WeakReference weakRef = multimap [key] as WeakReference;

				if ( weakRef == null )
					return false;

				if ( weakRef.IsAlive )
					return true;

				multimap.Remove (key);

				return false;
			}
		}

		public bool Contains (object key)
		{
			lock (SyncRoot)
			{
				WeakReference weakRef = multimap [key] as WeakReference;

				if ( weakRef == null )
					return false;

				if ( weakRef.IsAlive )
					return true;

				multimap.Remove (key);

				return false;
			}
		}

		public void Remove (params object[] key)
		{
			lock (SyncRoot)
			{
				multimap.Remove (key);
			}
		}

		public void Remove (object key)
		{
			lock (SyncRoot)
			{
				multimap.Remove (key);
			}
		}

		public object this [params object[] key]
		{
			get
			{
				lock (SyncRoot)
				{
					WeakReference weakRef = multimap [key] as WeakReference;

					if ( weakRef == null )
						return null;

					if ( weakRef.IsAlive )
						return weakRef.Target;

					multimap.Remove (key);

					return null;
				}
			}
		}

		public object this [object key]
		{
			get
			{
				lock (SyncRoot)
				{
					WeakReference weakRef = multimap [key] as WeakReference;

					if ( weakRef == null )
						return null;

					if ( weakRef.IsAlive )
						return weakRef.Target;

					multimap.Remove (key);

					return null;
				}
			}
		}

		#endregion

		public void RemoveDeadObjects()
		{
			lock (SyncRoot)
			{
				// The keys are collected first and removed afterwards, because a Hashtable cannot
				// change while it is being enumerated. Each stored key, whether composite or
				// single, goes back through Remove(object), so it matches itself.
				ArrayList keysToRemove = new ArrayList ();
				WeakReference weakRef;
			
				/// Find all keys with null values (objects, that are not alive)
				foreach ( DictionaryEntry x in multimap )
				{
					weakRef = x.Value as WeakReference;
					if ( ! weakRef.IsAlive )
						keysToRemove.Add (x.Key);
				}

				/// remove dead objects
				foreach (object key in keysToRemove)
					multimap.Remove (key);
			}
		}
	}
}
