using System.IO;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Writes an object graph to a stream.
	/// </summary>
	public interface ISerializer
	{
		void Serialize(Stream serializationStream, object root);
	}
}
