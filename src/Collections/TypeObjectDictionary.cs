/*
 * Maps Type keys to arbitrary values through the inherited Dictionary view, so each change passes
 * through DictionaryBase's hooks. Reading an absent Type returns null, and adding one that is
 * already present throws.
 */
using System;

namespace Special.Collections
{
	public class TypeObjectDictionary : DictionaryBase
	{
		#region *** Конструкторы ***

		public TypeObjectDictionary() : base()
		{
		}

		#endregion

		#region *** Открытые свойства ***

		public object this [Type key]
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

		public void Add (Type key, object value)
		{
			Dictionary.Add (key, value);
		}

		public bool Contains (Type key)
		{
			return Dictionary.Contains (key);
		}

		public void Remove (Type key)
		{
			Dictionary.Remove (key);
		}

		#endregion
	}
}
