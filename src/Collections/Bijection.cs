using System;
using System.Collections;

namespace Special.Collections
{
	/// <summary>
	/// One-to-one map kept in two Hashtables: forward maps key to value, backward maps value to
	/// key. Both must always change together.
	/// </summary>
	public class Bijection : IBijection, IDictionary
	{
		private Hashtable forward = new Hashtable ();
		private Hashtable backward = new Hashtable ();

		public Bijection ()
		{
		}

		#region IBijection Implementation

		public bool ContainsKey (object key)
		{
			return forward.Contains (key);
		}

		public bool ContainsValue (object value)
		{
			return backward.Contains (value);
		}

		public void RemoveByKey (object key)
		{
			// The value must be read before the forward entry is removed, because it is the
			// backward key. An absent key is ignored.
			if ( forward.Contains (key) )
				backward.Remove (forward [key]);
			forward.Remove (key);
		}

		public void RemoveByValue (object value)
		{
			if ( backward.Contains (value) )
				forward.Remove (backward [value]);
			backward.Remove (value);
		}

#endregion

		#region IDictionary Implementation

		public void Add (object key, object value)
		{
			// Keys and values share one space: a key may not already be a value, nor a value a
			// key. This lets the indexer and Remove accept either side. A value is checked before
			// the forward add, and Hashtable.Add rejects duplicate keys.
			if ( backward.Contains (value) )
			{
				throw new ArgumentException (
					"cannot add pair - given value already presented" +
					" in this bijection",
					"value");
			}
			if ( backward.Contains (key) )
			{
				throw new ArgumentException (
					"cannot add pair - given key already presented" +
					" in this bijection as value",
					"key");
			}
			if ( forward.Contains (value) )
			{
				throw new ArgumentException (
					"cannot add pair - given value already presented" +
					" in this bijection as key",
					"value");
			}

			forward.Add (key, value);
			backward.Add (value, key);
		}

		/// <summary>
		/// Accepts either a key or a value. An absent element is ignored.
		/// </summary>
		public void Remove (object pairElement)
		{
			if ( forward.Contains (pairElement) )
			{
				backward.Remove (forward [pairElement]);
				forward.Remove (pairElement);
			}
			else if ( backward.Contains (pairElement) )
			{
				forward.Remove (backward [pairElement]);
				backward.Remove (pairElement);
			}
		}

		public bool Contains (object obj)
		{
			return (forward.Contains (obj) || backward.Contains (obj));
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return forward.GetEnumerator();
		}

		public void Clear()
		{
			forward.Clear();
			backward.Clear();
		}

		/// <summary>
		/// The backward keys are exactly the values.
		/// </summary>
		public ICollection Values
		{
			get
			{
				return backward.Keys;
			}
		}

		public ICollection Keys
		{
			get
			{
				return forward.Keys;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the element with the specified key or value.
		/// </summary>
		/// <param name="pairElement">The key or value of the element to get or set.</param>
		public object this[object pairElement]
		{
			get
			{
				if ( forward.Contains (pairElement) )
					return forward [pairElement];

				return backward [pairElement];
			}
			// Through a key, replaces its value. Through a value, replaces its key. Otherwise adds
			// a pair. With a->1, this[a]=2 gives a->2, then this[2]=b gives b->2.
			set
			{
				if ( forward.Contains (pairElement) )
				{
					object oldElement = forward [pairElement];

					// A value that another key maps to is refused before anything changes.
					if ( backward.Contains (value) && ! pairElement.Equals (backward [value]) )
						throw new ArgumentException ("given value already presented in this bijection", "value");
					forward [pairElement] = value;
					backward.Remove (oldElement);
					backward.Add (value, pairElement);
				}
				else if ( backward.Contains (pairElement) )
				{
					object oldElement = backward [pairElement];

					if ( forward.Contains (value) && ! pairElement.Equals (forward [value]) )
						throw new ArgumentException ("given key already presented in this bijection", "value");
					backward [pairElement] = value;
					forward.Remove (oldElement);
					forward.Add (value, pairElement);
				}
				else
					Add (pairElement, value);
			}
		}
		#endregion

		#region ICollection Implementation

		public bool IsSynchronized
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
				return forward.Count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			forward.CopyTo(array, index);
		}
		#endregion

		#region IEnumerable Implementation

		public object SyncRoot
		{
			get
			{
				return forward.SyncRoot;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return forward.GetEnumerator();
		}
		#endregion
	}
}
