namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IRow.
	/// </summary>
	public interface IRow : IVector
	{
		/// <summary>
		/// Adds Width to the vector contract, alongside Count from IVector.
		/// </summary>
		int Width{get;}
	}
}
