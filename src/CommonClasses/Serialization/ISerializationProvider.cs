using System.IO;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Writes an object graph to a stream and reads it back.
	/// </summary>
	public interface ISerializationProvider
	{
		void Serialize(Stream serializationStream, object graph);
		object Deserialize(Stream serializationStream);
	}
}
