/*
 * Dense matrix of doubles stored as a jagged array, one array per row. It is exposed through a
 * [row, column] indexer and through Rows and Columns collections of live views. Each NestedRow or
 * NestedColumn keeps only the matrix and an index and reads and writes the shared storage, so a
 * change through a view shows in the matrix and in every other view. The views and their
 * collections are made once at construction; Clear and SwapRows change values in place and keep
 * them.
 */
using System;
using Special.Collections;

namespace Special.Mathematics
{
	public class Matrix: IMatrix, IMatrixModifier
	{
		int width;
		int height;
		double[][] matrix;
		RowCollection rows;
		ColumnCollection columns;


		public Matrix(int height, int width)
		{
			if (width < 0) throw new ArgumentException("width should be >= 0 ", "width");
			if (height < 0) throw new ArgumentException("height should be >= 0", "height");

			this.width = width;
			this.height = height;

			InitMatrix();
			
			// When either dimension is zero, both collections are empty, so a 3 × 0 matrix reports
			// no rows.
			if (width > 0 && height > 0)
			{
				CreateRows();
				CreateColumns();
			}
			else
			{
				this.columns = new ColumnCollection(new IColumn[0]);
				this.rows = new RowCollection(new IRow[0]);
			}
		}

		/// <summary>
		/// Rows follow the first dimension and columns the second, so a [2, 3] array gives height 2
		/// and width 3; the elements are copied in. Unlike the other constructor, this one builds
		/// rows and columns even when a dimension is zero.
		/// </summary>
		public Matrix(double[, ] elements)
		{
			if (elements == null) throw new ArgumentNullException("elements");

			width = elements.GetLength(1);
			height = elements.GetLength(0);

			InitMatrix(elements);

			CreateRows();
			CreateColumns();
		}


		void InitMatrix()
		{
			matrix = new double[ height ][];

			for (int i = 0; i < height; i++)
			{
				matrix[i] = new double[width];
			}
		}

		void InitMatrix(double[, ] elements)
		{
			matrix = new double[height][];

			for (int i = 0; i < height; i++)
			{
				matrix[i] = new double[width];
			}

			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{

					matrix[i][j] = elements[i, j];
				}
			}
		}

		
		void CreateRows()
		{
			IRow[] rows = new IRow[height];

			for (int i = 0; i < height; i++)
			{
				rows[i] = new NestedRow(this, i);
			}
			
			this.rows = new RowCollection(rows);
		}

		void CreateColumns()
		{
			IColumn[] columns = new IColumn[width];

			for (int i = 0; i < width; i++)
			{
				columns[i] = new NestedColumn(this, i);
			}
			
			this.columns = new ColumnCollection(columns);
		}


		#region IMatrix Members

		/// <summary>
		/// Zeroes the storage in place, so existing row and column views stay attached.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					matrix[i][j] = 0;
				}
			}
		}

		public RowCollection Rows
		{
			get
			{
				return this.rows;
			}
		}

		public ColumnCollection Columns
		{
			get
			{
				return this.columns;
			}
		}

		public int Width
		{
			get
			{
				return this.width;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		public IMatrixModifier Modifier
		{
			get
			{
				return this;
			}
		}

		


		#endregion

		#region IMatrixModifier Members

		/// <summary>
		/// No check of its own: an index outside the storage throws the array's
		/// IndexOutOfRangeException.
		/// </summary>
		public double this[int row, int column]
		{
			get
			{
				return this.matrix[ row ][ column ];
			}
			set
			{
				this.matrix[ row ][ column ] = value;
			}
		}

		public void Invert()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Both indices are checked before anything moves, and the rows are swapped element by
		/// element.
		/// </summary>
		public void SwapRows(int firstRowIndex, int secondRowIndex)
		{
			AssertRowIndex(firstRowIndex);
			AssertRowIndex(secondRowIndex);

			if (firstRowIndex == secondRowIndex)
			{
				return;
			}

			for (int i = 0; i < width; i++)
			{
				double value = matrix[firstRowIndex][i];
				matrix[firstRowIndex][i] = matrix[secondRowIndex][i];
				matrix[secondRowIndex][i] = value;
			}
		}

		/// <summary>
		/// For height 3 the message gives the range [0, 2].
		/// </summary>
		private void AssertRowIndex(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= height)
			{
				throw new ArgumentOutOfRangeException("rowIndex", rowIndex, string.Format("index of row should be in range [0, {0}]", height - 1));
			}
		}		

		#endregion

		#region other public methods

		
		/// <summary>
		/// Returns the storage itself, not a copy: writing into it changes the matrix and its
		/// views.
		/// </summary>
		public double[][] ToJaggedArray()
		{
			return this.matrix;
		}

		#endregion

        #region nested NestedVector
        /// <summary>
        /// Base of the row and column views. Add, Substract and Multiply work element by element
        /// through the subclass's indexer, so they change the matrix itself. Count is implemented
        /// explicitly by each subclass, hence the casts to IVector.
        /// </summary>
        internal abstract class NestedVector: IVertorModifier
        {
			#region IVector members
			public abstract double this[int index]
			{
				get;
				set;
			}

			#endregion

			#region IVectorModifier Members

			public bool ReadOnly
			{
				get
				{
					return false;
				}
			}

			public IVertorModifier Modifier
			{
				get
				{
					return this;
				}
			}

			void IVertorModifier.Add(IVector vector)
			{
				AssertGivenVector(vector);

				for (int capacity = ((IVector) this).Count, i = 0; i < capacity; i++)
				{
					this[i] = this[i] + vector[i];
				}
			}

			void IVertorModifier.Substract(IVector vector)
			{
				AssertGivenVector(vector);

				for (int capacity = ((IVector) this).Count, i = 0; i < capacity; i++)
				{
					this[i] = this[i] - vector[i];
				}
			}

			void IVertorModifier.Multiply(double value)
			{
				for (int capacity = ((IVector) this).Count, i = 0; i < capacity; i++)
				{
					this[i] = this[i] * value;
				}
			}

			/// <summary>
			/// Example: adding a vector of Count 2 to a row of width 3 throws ArgumentException
			/// before any element changes.
			/// </summary>
			private void AssertGivenVector(IVector vector)
			{
				if (vector == null) throw new ArgumentNullException("vector");
				if (vector.Count != ((IVector) this).Count) throw new ArgumentException("current row width not equal to given vector width", "vector");
			}
			#endregion
		}
        #endregion

        #region nested NestedColumn
        internal class NestedColumn: NestedVector, IColumn
        {
			private Matrix matrix;
			private int columnIndex;

			public NestedColumn(Matrix matrix, int columnIndex)
			{
				if (matrix == null) throw new ArgumentNullException("matrix");
				if (columnIndex < 0 || matrix.width <= columnIndex) throw new ArgumentOutOfRangeException("columnIndex", columnIndex, "columnIndex should be in range [0, " + (matrix.width-1) + "]");

				this.matrix = matrix;
				this.columnIndex = columnIndex;
			}

			public int Height
			{
				get
				{
					return this.matrix.height;
				}
			}


			#region IColumn members

			#region IVector members
			/// <summary>
			/// The index picks the row; the column stays fixed, and the storage is read directly.
			/// </summary>
			public override double this[int index]
			{
				get
				{
					return this.matrix.matrix[index][this.columnIndex];
				}
				set
				{
					this.matrix.matrix[index][this.columnIndex] = value;
				}
			}

			#endregion


			/// <summary>
			/// The count of a column is the matrix height.
			/// </summary>
			int IVector.Count
			{
				get
				{
					return Height;
				}
			}


			#endregion
		}
        #endregion

        #region nested NestedRow
        internal class NestedRow: NestedVector, IRow
        {
			private Matrix matrix;
			private int rowIndex;



			public NestedRow(Matrix matrix, int rowIndex)
			{
				if (matrix == null) throw new ArgumentNullException("matrix");
				if (rowIndex < 0 || matrix.height <= rowIndex) throw new ArgumentOutOfRangeException("rowIndex", rowIndex, "rowIndex should be in range [0, " + (matrix.height - 1) + "]");

				this.matrix = matrix;
				this.rowIndex = rowIndex;
			}

			public int Width
			{
				get
				{
					return this.matrix.width;
				}
			}


			#region IRow members

			#region IVector members

			/// <summary>
			/// The index picks the column, going through the matrix's indexer.
			/// </summary>
			public override double this[int index]
			{
				get
				{
					return this.matrix[this.rowIndex, index];
				}
				set
				{
					this.matrix[this.rowIndex, index] = value;
				}
			}

			#endregion


			int IVector.Count
			{
				get
				{
					return Width;
				}
			}
			#endregion
		}
        #endregion
	}
}
