namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;
	using System.Xml;
	using System.Collections;

	/// <summary>
	/// Class to intepritate the XmlDocument and create ObjectGraph
	/// </summary>
	public class XmlDocumentDeserializer {
		protected XmlDocument		xmlDoc;
		protected ComponentInfoCollection	components;
		protected Hashtable	idToComponentInfo;
		// A nested value-type component is written without an ID; it gets -1, -2 and so on here.
		protected int		lastValueTypeID;

		public XmlDocumentDeserializer() {
		}

		/// <summary>
		/// Interptitates the given XmlDocument into ObjectGraphInfo
		/// </summary>
		/// <param name="xmlDocument"></param>
		/// <returns></returns>
		public virtual ObjectGraphInfo Deserialize( XmlDocument xmlDocument ) {
			this.xmlDoc = xmlDocument;
			this.components = new ComponentInfoCollection();
			idToComponentInfo = new Hashtable();
			lastValueTypeID = 0;

			// Components are the child elements of the document's last node, which must be the
			// root Components element. Every child must be an element.
			foreach( XmlElement componentElement in xmlDoc.LastChild.ChildNodes ) {
				GetComponentInfo( componentElement );
			}

			return new ObjectGraphInfo( components, idToComponentInfo );
		}

		public virtual ComponentInfo GetComponentInfo( XmlElement element ) {
			ComponentInfo componentInfo = null;

			XmlNode idNode = element.Attributes.GetNamedItem("ID");

			if ( element.Name == "Component" ) {
				XmlNode typeNode = element.Attributes.GetNamedItem("Type");
				if ( typeNode != null ) {
					componentInfo = new ComponentInfo( typeNode.Value, idNode != null ? int.Parse( idNode.Value ) : --lastValueTypeID );
					// Known before its members are read, so a reference back to it (a cycle) finds it.
					idToComponentInfo[ componentInfo.ID ] = componentInfo;
					GetNestedInfos( componentInfo, element );
				}
			}
			else if ( element.Name == "Reference" ) {
				XmlNode refIDAttribute = element.Attributes["RefID"];
				if ( refIDAttribute != null ) {
					// Only a record that appears earlier in document order is found. Otherwise
					// componentInfo stays null.
					int refID = int.Parse( refIDAttribute.Value );
					componentInfo = idToComponentInfo[ refID ] as ComponentInfo;
				}
			}
			else if ( element.Name == "Array" ) {
				XmlNode typeNode = element.Attributes.GetNamedItem("ElementType");
				if ( typeNode != null && idNode != null ) {
					// The length is the number of child elements, one per array item.
					int	len = element.ChildNodes.Count;
					componentInfo = new ArrayInfo( len, typeNode.Value, int.Parse( idNode.Value ) );
					GetNestedInfos( componentInfo, element );
				}
			}

			// A reference names a record already read, which is not added a second time.
			if ( componentInfo != null && element.Name != "Reference" ) {
				idToComponentInfo[ componentInfo.ID ] = componentInfo;
				components.Add( componentInfo );
			}

			return componentInfo;
		}

		protected virtual void GetNestedInfos ( ComponentInfo componentInfo, XmlElement element ) {
			foreach( XmlElement subelement in element.ChildNodes ) {
				XmlAttribute valueNode = subelement.Attributes["Value"];
				if ( valueNode != null ) {
					string	value = valueNode.Value;
					// The literal "null" stands for null, matching what the generator writes. Any
					// other value needs a Type attribute.
					if ( value != "null" ) {
						XmlAttribute typeNode = subelement.Attributes["Type"];
						Type type = DefaultTypeProvider.Instance.GetType( typeNode.Value );
						object data = ParseValueType( type, valueNode.Value );

						// если встретили ValueTypeInfo - конвертируем в тип и заносим в entries
						ValueEntryInfo valueEntry = new ValueEntryInfo( subelement.Name, data );
						componentInfo.Entries.Add( valueEntry );
					}
					else {
						ValueEntryInfo valueEntry = new ValueEntryInfo( subelement.Name, null );
						componentInfo.Entries.Add( valueEntry );
					}
				}
				else {
					// An element without a Value attribute holds nested Component, Array or
					// Reference elements. Each one becomes a reference entry under the outer
					// element's name.
					foreach ( XmlElement subsubelement in subelement.ChildNodes ) {
						// если встретили ReferenceInfo - записываем id
						ComponentInfo subComponentInfo = GetComponentInfo( subsubelement );

						ReferenceEntryInfo referenceEntry = new ReferenceEntryInfo( subelement.Name, new ObjectReference( subComponentInfo.ID ) );
						componentInfo.Entries.Add( referenceEntry );
					}
				}
			}
		}

		public static object ParseValueType( Type type, string data ) {
			if ( type == typeof( string )) {
				return data;
			}
			if ( type == typeof( char )) {
				return Char.Parse( data );
			}
			if ( type == typeof( int )) {
				return Int32.Parse( data );
			}
			if ( type == typeof( float )) {
				return Single.Parse( data );
			}
			if ( type == typeof( double )) {
				return Double.Parse( data );
			}
			if ( type.IsEnum ) {
				// The generator writes enums as integers, and Enum.Parse accepts numeric strings.
				return Enum.Parse( type, data );
			}
			// Other primitives, decimal and DateTime are read back with the culture that wrote them.
			if ( typeof( IConvertible ).IsAssignableFrom( type ) ) {
				return Convert.ChangeType( data, type );
			}

			// A type that is not IConvertible gets the raw string back.
			return data;
		}
	}
}
