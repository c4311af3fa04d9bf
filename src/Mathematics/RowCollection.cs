/*
 * Fixed-size collection over an array of rows, which it keeps and exposes as the IList of
 * FixedCollection.
 */
using System;
using System.Collections;

using Special.Collections;

namespace Special.Mathematics
{
	public class RowCollection: FixedCollection
	{
		private IRow[] rows;

		public RowCollection(IRow[] rows)
		{
			if (rows == null) throw new ArgumentNullException("rows");

			this.rows = rows;
		}

		protected override IList List
		{
			get
			{
				return this.rows;
			}
		}

		/// <summary>
		/// Width is the number of rows held, e.g. 4 for a 4 × 2 matrix.
		/// </summary>
		public int Width
		{
			get
			{
				return this.rows.Length;
			}
		}

		public IRow this[int index]
		{
			get
			{
				return this.rows[index];
			}
		}
	}
}
