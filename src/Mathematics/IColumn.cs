namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IColumn.
	/// </summary>
	public interface IColumn : IVector
	{
		/// <summary>
		/// Adds Height to the vector contract, alongside Count from IVector.
		/// </summary>
		int Height{get;}
	}
}
