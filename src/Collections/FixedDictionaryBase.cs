/*
 * Offers a read-only IFixedDictionary over a private Hashtable. Derived classes fill it through
 * InnerHashtable and read it through FixedDictionary, which returns this typed as the interface,
 * because the key indexer, Keys and Values are implemented explicitly. Lookups, counts, copying
 * and enumeration all forward to the Hashtable.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public abstract class FixedDictionaryBase : IFixedDictionary
	{
		#region *** Поля ***

		private Hashtable hashtable;

		#endregion

		#region *** Конструкторы ***

		protected FixedDictionaryBase()
		{
			hashtable = new Hashtable ();
		}

		#endregion

		#region *** Закрытые свойства ***

		protected Hashtable InnerHashtable
		{
			get
			{
				return hashtable;
			}
		}

		protected IFixedDictionary FixedDictionary
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region *** Реализация IFixedDictionary ***

		object IFixedDictionary.this [object key]
		{
			get
			{
				// A missing key yields null, as Hashtable's indexer does.
				return hashtable [key];
			}
		}

		ICollection IFixedDictionary.Keys
		{
			get
			{
				return hashtable.Keys;
			}
		}

		ICollection IFixedDictionary.Values
		{
			get
			{
				return hashtable.Values;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return hashtable.IsSynchronized;
			}
		}

		public int Count
		{
			get
			{
				return hashtable.Count;
			}
		}

		public void CopyTo (Array array, int index)
		{
			hashtable.CopyTo (array, index);
		}

		public object SyncRoot
		{
			get
			{
				return hashtable.SyncRoot;
			}
		}

		public void CopyValuesTo (Array array, int index)
		{
			hashtable.Values.CopyTo (array, index);
		}

		public IEnumerator GetEnumerator()
		{
			// Yields DictionaryEntry items, while CopyValuesTo copies only the values.
			return hashtable.GetEnumerator ();
		}

		#endregion
	}
}
