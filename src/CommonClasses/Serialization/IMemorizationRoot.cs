namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// An object whose state is remembered together with the objects it names.
	/// </summary>
	public interface IMemorizationRoot
	{
		string MemorizingComponentId { get; }
		IMemorizable[] GetComemoryObjects();
	}
}
