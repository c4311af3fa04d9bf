/*
 * Static helpers for the three signed integer widths: Swap exchanges two variables through ref
 * parameters, and Trim clamps a value into a range whose bounds may be given in either order,
 * using Swap to put them in order first.
 */
namespace Special.CommonClasses
{
	using System;

	
	public sealed class Int
	{
		private Int()
		{
		}

		public static void Swap(ref Int16 i1, ref Int16 i2)
		{
			Int32 i = i1;
			i1 = i2;
			i2 = (Int16) i;
		}

		public static void Swap(ref Int32 i1, ref Int32 i2)
		{
			Int32 i = i1;
			i1 = i2;
			i2 = i;
		}

		public static void Swap(ref Int64 i1, ref Int64 i2)
		{
			Int64 i = i1;
			i1 = i2;
			i2 = i;
		}

		/// <summary>
		/// Bounds given reversed are swapped first, so Trim(15, 10, 0) clamps to [0, 10] and
		/// returns 10; a value already inside the range comes back unchanged.
		/// </summary>
		public static short Trim(short value, short leftBound, short rightBound)
		{
			if (leftBound > rightBound)
			{
				Int.Swap(ref leftBound, ref rightBound);
			}

			if (value < leftBound) value = leftBound;
			if (value > rightBound) value = rightBound;

			return value;
		}
		
		public static int Trim(int value, int leftBound, int rightBound)
		{
			if (leftBound > rightBound)
			{
				Int.Swap(ref leftBound, ref rightBound);
			}

			if (value < leftBound) value = leftBound;
			if (value > rightBound) value = rightBound;

			return value;
		}

		public static Int64 Trim(Int64 value, Int64 leftBound, Int64 rightBound)
		{
			if (leftBound > rightBound)
			{
				Int.Swap(ref leftBound, ref rightBound);
			}

			if (value < leftBound) value = leftBound;
			if (value > rightBound) value = rightBound;

			return value;
		}
	}
}
