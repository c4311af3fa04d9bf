/*
 * Estimates the size of a type's instances by summing the marshalled sizes of its fields, with no
 * padding.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Special.CommonClasses
{
	public sealed class TypeOperations
	{
		private TypeOperations()
		{
		}

		public static int SizeOf(Type type)
		{
			if (type == null) throw new ArgumentNullException("type");

			int size = 0;

			// Non-primitive fields, such as references, structs or enums, each count as four
			// bytes, the size of Int32.
			foreach(FieldInfo aField in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (aField.FieldType.IsPrimitive)
				{
					size += Marshal.SizeOf(aField.FieldType);
				}
				else
				{
					size += Marshal.SizeOf(typeof(Int32));
				}
			}

			Type ancestorType = type;
			// Non-public fields are requested from each class up the chain to object. Example: a
			// public int, a private double and a private string give 4 + 8 + 4 = 16.
			while( ancestorType != null && ancestorType != typeof(object) )
			{
				foreach(FieldInfo aField in ancestorType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
				{
					if (aField.FieldType.IsPrimitive)
					{
						size += Marshal.SizeOf(aField.FieldType);
					}
					else
					{
						size += Marshal.SizeOf(typeof(Int32));
					}
				}

				ancestorType = ancestorType.BaseType;
			}
			
			return size;
		}
	}
}
