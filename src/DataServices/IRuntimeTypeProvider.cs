namespace Special.DataServices
{
	/// <summary>
	/// Gives the run-time type of an object that does not describe itself.
	/// </summary>
	public interface IRuntimeTypeProvider
	{
		IRuntimeType GetRuntimeType( object source );
	}
}
