using System;

namespace Special.DataServices
{
	/// <summary>
	/// A converter for one type, by which a TypeConverterCollection keys it.
	/// </summary>
	public interface ITypeConverter
	{
		Type Type { get; }
	}
}
