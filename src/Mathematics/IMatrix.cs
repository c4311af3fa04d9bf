/*
 * A double matrix with size, read-only flag, row and column collections, and a modifier.
 */
namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IMatrix.
	/// </summary>
	public interface IMatrix
	{
		int Width{get;}
		int Height{get;}
		bool ReadOnly{get;}
		
		/// <summary>
		/// Row index comes first, then column.
		/// </summary>
		double this[int row, int column]{get; set;}

		RowCollection Rows{get;}
		ColumnCollection Columns{get;}

		IMatrixModifier Modifier{get;}
	}
}
