/*
 * Holds a linear system of a given size: a square coefficient matrix and a one-column matrix of
 * constants, which is exposed as a column. The size must be at least 2.
 */
using System;

namespace Special.Mathematics {

	public class Composition {

		private Matrix coeffsMatrix;
		private Matrix constantColumn;


		public Composition(int capacity) {

			if (capacity <= 1) {
				throw new ArgumentOutOfRangeException(
					"capacity", capacity, "capacity should be > 1"
				);
			}

			coeffsMatrix = new Matrix(capacity, capacity);
			constantColumn = new Matrix(capacity, 1);
		}


		public int Capacity {
			get {
				return coeffsMatrix.Width;
			}
		}

		public IMatrix CoeffsMatrix {
			get {
				return coeffsMatrix;
			}
		}

		public IColumn ConstantColumn {
			get {
				return constantColumn.Columns[0];
			}
		}

		public void Clear() {
			coeffsMatrix.Clear();
			constantColumn.Clear();
		}
	}
}
