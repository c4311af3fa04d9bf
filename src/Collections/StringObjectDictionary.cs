/*
 * Maps string keys to arbitrary values in the inherited DictionaryBase. It goes through the
 * Dictionary view, so the base class's validation hooks run on each change. A missing key reads as
 * null, and Add throws on a key that is already present.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public class StringObjectDictionary : DictionaryBase
	{
		#region *** Конструкторы ***

		public StringObjectDictionary() : base()
		{
		}

		#endregion

		#region *** Открытые свойства ***

		public object this [string key]
		{
			get
			{
				return Dictionary [key];
			}
			set
			{
				Dictionary [key] = value;
			}
		}

		#endregion

		#region *** Открытые методы ***

		public void Add (string key, object value)
		{
			Dictionary.Add (key, value);
		}

		public bool Contains (string key)
		{
			return Dictionary.Contains (key);
		}

		public void Remove (string key)
		{
			Dictionary.Remove (key);
		}

		#endregion
	}
}
