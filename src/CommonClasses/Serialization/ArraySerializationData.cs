/*
 * Captures an array's shape for serialization: the constructor records the length of each
 * dimension and the element type, then allocates an object array of the same shape whose slots all
 * start as null.
 */
using System;

namespace Special.CommonClasses.Serialization
{
	public class ArraySerializationData: ComponentSerializationData
	{
		public ArraySerializationData(Array array): base(array)
		{
			lengths = new int[array.Rank];
			for(int i = 0; i < array.Rank; i++)
			{
				lengths[i] = array.GetLength(i);
			}
			elementType = array.GetType().GetElementType();
			// With the lengths array, References gets the same rank and per-dimension sizes as the
			// source array, so a 2x3 array yields a 2x3 object array.
			references = Array.CreateInstance(typeof(object), lengths);
		}
		public Array Array
		{
			get
			{
				return Component as Array;
			}
		}
		public Array References
		{
			get
			{
				return references;
			}
		}
		public Type ElementType
		{
			get
			{
				return elementType;
			}
		}
		public int[] Lengths
		{
			get
			{
				return lengths;
			}
		}
		private Array references;
		private Type elementType;
		private int[] lengths;
	}
}
