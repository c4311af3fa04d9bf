/*
 * Keeps a set of objects without duplicates in an object array, where the first count slots hold
 * the members in no fixed order. Add and Remove find members with Array.IndexOf, which compares by
 * Equals, and CorrectCapacity resizes the array after each change. The nested enumerator reads the
 * live array and count of its set.
 */
using System;
using System.Collections;

namespace Special.Collections
{
	public class ArraySet : ICollection
	{
		private class ArraySetEnumerator : IEnumerator
		{
			private ArraySet arraySet;
			
			/// <summary>
			/// Starts before the first member, and MoveNext stops at count, so the slot that
			/// Current reads stays below count.
			/// </summary>
			private int index = -1;

			public ArraySetEnumerator(ArraySet arraySet)
			{
				this.arraySet = arraySet;
			}

			public void Reset()
			{
				index = -1;
			}

			public object Current
			{
				get
				{
					return arraySet.array [index];
				}
			}

			public bool MoveNext()
			{
				if ( index + 1 >= arraySet.count )
				{
					return false;
				}

				++index;

				return true;
			}
		}

		public const int DefaultCapacity = 4;

		private int count;

		private object[] array;

		private int version;

		public ArraySet(int capacity)
		{
			array = new object[capacity];
		}

		public ArraySet() : this (DefaultCapacity) {}

		/// <summary>
		/// Runs after every change. A full array doubles, and an array at least twice the count
		/// shrinks to count + count/2 + 1. With the default capacity of 4, the first Add leaves
		/// count 1, and 4 &gt;= 2 shrinks the array to 2. The second Add fills it and it grows to
		/// 4, and the fourth Add grows it to 8.
		/// </summary>
		private void CorrectCapacity()
		{
			if ( array.Length == count )
			{
				object[] newArray = new object[array.Length * 2];

				array.CopyTo(newArray, 0);
				array = newArray;
			}
			else if (array.Length >= count * 2)
			{
				object[] newArray = new object[count + count/2 + 1];

				Array.Copy(array, 0, newArray, 0, count);
				array = newArray;
			}
		}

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
				return count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			Array.Copy(this.array, 0, array, index, count);
		}

		#endregion

		#region IEnumerable Implementation

		public object SyncRoot
		{
			get
			{
				return array.SyncRoot;
			}
		}

		/// <summary>
		/// A value the set already holds is not added again.
		/// </summary>
		public void Add(object value)
		{
			if ( Contains(value) )
				return;

			array[count++] = value;
			version++;

			CorrectCapacity();
		}

		public bool Contains(object value)
		{
			return Array.IndexOf(array, value, 0, count) != -1;
		}

		public void Remove(object value)
		{
			int index = Array.IndexOf(array, value, 0, count);

			if ( index == -1 )
				return;

			// Moves the last member into the gap, so a removal does not keep the order of the
			// members.
			array[index] = array[--count];
			version++;

			CorrectCapacity();
		}

		public IEnumerator GetEnumerator()
		{
			return new ArraySetEnumerator(this);
		}

		#endregion
	}
}
