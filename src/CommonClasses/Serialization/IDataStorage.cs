namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// A store of named resources, each kept through the given serialization provider.
	/// </summary>
	public interface IDataStorage
	{
		bool ContainsResource(string resourceName, ISerializationProvider serializationProvider);
		Resource GetResource(string resourceName, ISerializationProvider serializationProvider);
		void PutResource(Resource resource, ISerializationProvider serializationProvider);
	}
}
