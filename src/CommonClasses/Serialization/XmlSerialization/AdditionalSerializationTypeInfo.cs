/*
 * Property-based type info whose given names start as an exclusion list.
 */
using System;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	public class AdditionalSerializationTypeInfo : SerializationTypeInfo
	{
		public AdditionalSerializationTypeInfo(Type type, string[] members)
			: base(type, ComponentSerializationType.ByProperties, members) {}
	}
}
