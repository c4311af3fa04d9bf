namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IVector.
	/// </summary>
	public interface IVector
	{
		int Count{get;}
		double this[int index]{get; set;}

		bool ReadOnly{get;}

		IVertorModifier Modifier{get;}
	}
}
