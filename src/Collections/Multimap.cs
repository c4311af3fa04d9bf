/*
 * Wraps a Hashtable so that an entry can be keyed by several objects at once. A key passed as
 * several arguments or as an object array is wrapped in a LongKey, which compares element by
 * element. A single object is used as the key itself, so the key 'a' and the one-element key ('a')
 * are distinct entries. The Add overloads take the value first and the key after, which is the
 * reverse of IDictionary.Add.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public class Multimap : IDictionary
	{
		public class LongKey
		{
			private object[] data;
			private int hashCode;
			private bool hashCodeCounted = false;

			public LongKey(params object[] data)
			{
				this.data = data;
			}

			public object Data
			{
				get
				{
					return data;
				}
			}

			/// <summary>
			/// Two keys are equal when their arrays have the same length and equal elements at each
			/// position, with null matching only null. Any object that is not a LongKey is compared
			/// by reference through object.Equals.
			/// </summary>
			public override bool Equals(object obj)
			{
				if ( obj is LongKey )
				{
					LongKey otherLongKey = obj as LongKey;

					if ( otherLongKey.data.LongLength != data.LongLength )
						return false;

					long length = otherLongKey.data.LongLength;

					for ( long i=0; i<length; i++)
					{
						object thisKeyPart = data.GetValue(i);
						object otherKeyPart = otherLongKey.data.GetValue(i);

						if ( thisKeyPart == null )
						{
							if ( otherKeyPart != null )
								return false;
						}
						else
						{
							if ( otherKeyPart == null )
								return false;

							// At this point both object are not null
							if ( ! thisKeyPart.Equals (otherKeyPart) )
								return false;
						}
					}

					return true;
				}

				return base.Equals(obj);
			}

			/// <summary>
			/// XORs together each non-null element's hash shifted left by one bit, and caches the
			/// result. For (1, 2), 2 ^ 4 gives 6. The key (2, 1) hashes the same but is not equal,
			/// and (1, 1) gives 0.
			/// </summary>
			public override int GetHashCode()
			{
				if ( hashCodeCounted )
					return hashCode;

				foreach (object x in data)
					if ( x != null )
						hashCode ^= x.GetHashCode() << 1;

				hashCodeCounted = true;
				return hashCode;
			}
		}

		private Hashtable innerHash = new Hashtable();

		public Multimap ()
		{
		}

		#region IDictionary Implementation

		public int Count
		{
			get
			{
				return innerHash.Count;
			}
		}

		/// <summary>
		/// Passing an object array or several keys selects this overload. Hashtable.Add throws if
		/// an equal key already exists.
		/// </summary>
		public void Add(object value, params object[] key)
		{
			innerHash.Add (new LongKey (key), value);
		}

		public void Add(object value, object key)
		{
			innerHash.Add (key, value);
		}

		void IDictionary.Add (object key, object value)
		{
			innerHash.Add (key, value);
		}

		public bool Contains(params object[] key)
		{
			return innerHash.Contains (new LongKey (key));
		}

		public bool Contains (object key)
		{
			return innerHash.Contains (key);
		}

		public void Remove(params object[] key)
		{
			innerHash.Remove (new LongKey(key));
		}

		public void Remove (object key)
		{
			innerHash.Remove (key);
		}

		/// <summary>
		/// Gets or sets the element with the specified key.
		/// </summary>
		/// <param name="key">The key of the element to get or set.</param>
		/// <returns>The element with the specified key.</returns>
		public object this[params object[] key]
		{
			get
			{
				return innerHash [new LongKey (key)];
			}
			set
			{
				innerHash [new LongKey (key)] = value;
			}
		}

		public object this[object key]
		{
			get
			{
				return innerHash [key];
			}
			set
			{
				innerHash [key] = value;
			}
		}

		public void Clear()
		{
			innerHash.Clear();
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
			return innerHash.GetEnumerator();
		}

		public ICollection Values
		{
			get
			{
				return innerHash.Values;
			}
		}

		public ICollection Keys
		{
			get
			{
				return innerHash.Keys;
			}
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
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

		public void CopyTo(Array array, int index)
		{
			innerHash.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get
			{
				return innerHash.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			return innerHash.GetEnumerator();
		}

		#endregion
	}
}
