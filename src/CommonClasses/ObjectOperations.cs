/*
 * Null-tolerant counterparts of Equals, ToString and GetType: two nulls are equal, a null shows as
 * "<null>", and a null's type reads as object.
 */
using System;
using System.Reflection;

namespace Special.CommonClasses
{
	public class ObjectOperations
	{
		private ObjectOperations()
		{
		}

		public static bool Equals(object a, object b)
		{
			if (a == null || b == null)
			{
				if (a == null && b == null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// Equality is only tested when one type is assignable from the other, and the call
			// goes to the Equals of the object with the same or more derived type; unrelated types
			// are never equal.
			if (a.GetType().IsAssignableFrom(b.GetType()))
			{
				return b.Equals(a);
			}
			else if (b.GetType().IsAssignableFrom(a.GetType()))
			{
				return a.Equals(b);
			}

			return false;
		}

		public static string ToString(object value)
		{
			if (value != null)
			{
				return value.ToString();
			}
			else
			{
				return "<null>";
			}
		}

		public static Type GetType(object value)
		{
			if (value != null)
			{
				return value.GetType();
			}
			else
			{
				return typeof(object);
			}
		}
	}
}
