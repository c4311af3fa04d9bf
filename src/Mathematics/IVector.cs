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

		/// <summary>
		/// The modifier type is named IVertorModifier, as declared in IVectorModifier.cs.
		/// </summary>
		IVertorModifier Modifier{get;}
	}
}
