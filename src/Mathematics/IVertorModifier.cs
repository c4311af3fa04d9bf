namespace Special.Mathematics
{
	/// <summary>
	/// Summary description for IVectorModifier.
	/// </summary>
	public interface IVertorModifier
	{
		/// <summary>
		/// Add and Substract take another vector; Multiply scales by one value.
		/// </summary>
		void Add(IVector vector);
		void Substract(IVector vector);
		void Multiply(double value);
	}
}
