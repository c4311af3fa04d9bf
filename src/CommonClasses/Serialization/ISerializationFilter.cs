namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Decides whether a component is written at all.
	/// </summary>
	public interface ISerializationFilter
	{
		bool ShouldSerialize(object component);
	}
}
