/*
 * Stores SerializationTypeInfo objects keyed by their Type and looks one up for a component type.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;
	using Special.DataServices;

	/// <summary>
	/// Summary description for SerializationTypeInfoService.
	/// </summary>
	public class SerializationTypeInfoService : ServiceCollection {
		public SerializationTypeInfoService() {
		}

		public void AddSerializationTypeInfo( SerializationTypeInfo serializationTypeInfo ) {
			Services.Add( serializationTypeInfo, serializationTypeInfo.Type );
		}

		public SerializationTypeInfo GetSerializationTypeInfo( Type componentType ) {
			// An exact registration for the type is preferred; otherwise the base class's
			// SearchForService result is used, and null comes back when that is not a
			// SerializationTypeInfo.
			if ( ContainsDirectFor( componentType ) ) {
				return Services[ componentType ] as SerializationTypeInfo;
			}
			else {
				return SearchForService( componentType ) as SerializationTypeInfo;
			}
		}
	}
}
