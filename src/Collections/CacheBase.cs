/*
 * Gives derived classes the same weak-reference cache as Cache, but implements every ICache member
 * explicitly, so outside code reaches those members only through an ICache reference. Objects are
 * held through WeakReference in a Multimap, with single keys stored as given and several keys
 * combined into one composite key. A lookup that meets a collected object drops the entry and
 * reports it as absent. Add, remove, lookup and sweep all lock SyncRoot, which is the multimap's
 * lock object.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public abstract class CacheBase : ICache
	{
		private Multimap multimap = new Multimap ();

		public CacheBase ()
		{
		}

		/// <summary>
		/// Returns this object typed as ICache, which is how a derived class calls the explicitly
		/// implemented members.
		/// </summary>
		protected ICache Cache
		{
			get
			{
				return this;
			}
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

		public void CopyTo(Array array, int index)
		{
			multimap.CopyTo(array, index);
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
		/// Throws through Hashtable.Add in the multimap when the key is already present, even if
		/// its object has already been collected.
		/// </summary>
		void ICache.Add (object instance, params object[] key)
		{
			lock (SyncRoot)
			{
				multimap.Add (new WeakReference (instance), key);
			}
		}

		void ICache.Add(object instance, object key)
		{
			lock (SyncRoot)
			{
				multimap.Add (new WeakReference (instance), key);
			}
		}

		void ICache.Remove (params object[] key)
		{
			lock (SyncRoot)
			{
				multimap.Remove (key);
			}
		}

		void ICache.Remove (object key)
		{
			lock (SyncRoot)
			{
				multimap.Remove (key);
			}
		}

		bool ICache.Contains (params object[] key)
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

		bool ICache.Contains (object key)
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

		object ICache.this [params object[] key]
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

		object ICache.this [object key]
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
				// Dead keys are gathered before any removal, because the multimap's Hashtable may
				// not change while it is being enumerated.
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
