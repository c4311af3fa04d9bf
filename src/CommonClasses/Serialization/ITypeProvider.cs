using System;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Turns types into the names written to a stream and those names back into types.
	/// </summary>
	public interface ITypeProvider
	{
		Type GetType(string name);
		string GetTypeName(Type componentType);
		string GetTypeName(object component);
	}
}
