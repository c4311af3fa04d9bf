namespace Special.DataServices
{
	/// <summary>
	/// An object that describes its own run-time type.
	/// </summary>
	public interface IRuntimeTypedObject
	{
		IRuntimeType RuntimeType { get; }
	}
}
