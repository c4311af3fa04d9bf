/*
 * Restricts the inherited dictionary to keys of KeyType and values of ValueType, both named by a
 * derived class. OnValidate rejects a null or wrongly typed key, a null value unless
 * NullValuesAllowed is overridden to return true, and a non-null value of the wrong type. Each
 * rejection throws ArgumentException with the offending item in the message.
 */
using System;

using Special.CommonClasses;

namespace Special.Collections
{
	public abstract class TypedDictionary : DictionaryBase
	{
		#region *** Открытые конст-ры ***

		protected TypedDictionary () : base()
		{
		}

		#endregion

		#region *** Защищенные свойства ***

		protected abstract Type KeyType
		{
			get;
		}

		protected abstract Type ValueType
		{
			get;
		}

		protected virtual bool NullValuesAllowed
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region *** Защищенные методы ***

		protected override void OnValidate (object key, object value)
		{
			if ( ( key == null ) || ! KeyType.IsAssignableFrom ( key.GetType () ) )
			{
				throw new ArgumentException
				(
					GetType().ToString() + " cannot contain '" +
					( key == null ? "<null>" : key.ToString () ) +
						"' keys. It can only contain keys of " +
						KeyType.ToString() + " type"
				);
			}

			// A null value passes only when nulls are allowed, and the type check applies only to
			// non-null values.
			if
			(
				( ( ! NullValuesAllowed ) && ( value == null ) )
				||
				( ( value != null ) && ! ValueType.IsAssignableFrom ( value.GetType () ) )
			)
			{
				throw new ArgumentException
				(
					GetType().ToString() + " cannot contain '" +
					( value == null ? "<null>" : value.ToString () ) +
					"' values. It can only contain values of " +
					ValueType.ToString() + " type"
				);
			}

			base.OnValidate (key, value);
		}

		#endregion
	}
}
