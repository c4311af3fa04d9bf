namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IMatrixModifier.
	/// </summary>
	public interface IMatrixModifier
	{
		/// <summary>
		/// Both operations change the matrix in place through this modifier.
		/// </summary>
		void Invert();
		void SwapRows(int firstRowIndex, int secondRowIndex);
	}
}
