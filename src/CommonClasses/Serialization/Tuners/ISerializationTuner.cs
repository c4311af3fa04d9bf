namespace Special.CommonClasses.Serialization.Tuners
{
	/// <summary>
	/// Sets a serialization host up when it is added to the host's tuners, and undoes that when
	/// it is removed.
	/// </summary>
	public interface ISerializationTuner
	{
		void ConfigureSerializationHost(SerializationHost serializationHost);
		void DeconfigureSerializationHost(SerializationHost serializationHost);
	}
}
