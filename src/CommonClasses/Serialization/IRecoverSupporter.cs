namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Helps to restore a component whose members could not all be set: it gives the type info to
	/// try at the next recover level, and whether to populate the component with it.
	/// </summary>
	public interface IRecoverSupporter
	{
		SerializationTypeInfo GetPartialObjectRecoveringInfo(object component, int recoverLevel, SerializationTypeInfo typeInfo, out bool populate);
	}
}
