/*
 * Writes an ObjectGraphInfo as an XmlDocument whose root is Components. Each component becomes a
 * Component or Array element, with its entries as child elements named after the members. A
 * reference entry holds either the referenced component's full element or a Reference element with
 * RefID, and GetIsEnclose, together with any Enclosing handlers, makes that choice. The per-call
 * tables idToComponentInfo and collected record what has already been written, while TypesMap and
 * AssembliesMap keep their contents between calls and rewrite the type names that are written.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;
	using System.Xml;
	using System.Collections;
	using System.Collections.Specialized;

	/// <summary>
	/// Class to create xml from <see cref="ObjectGraphInfo"/> class
	/// </summary>
	public class XmlDocumentGenerator {
		protected XmlDocument	xmlDoc;

		protected Hashtable	idToComponentInfo;
		protected Hashtable	idToXmlElement;

		/// <summary>
		/// Used as a set of ComponentInfo objects that already have an element; the keys are the
		/// ComponentInfo objects and the values are null.
		/// </summary>
		protected Hashtable	collected; // id -> xmlElement

		protected ObjectGraphInfo	objectGraphInfo;

		private StringDictionary	typesMap = new StringDictionary();
		private StringDictionary	assembliesMap = new StringDictionary();

		private bool				isEnclose = true;

		/// <summary>
		/// DTD text declaring the Component ID as an XML ID and the Reference RefID as an IDREF to
		/// it.
		/// </summary>
		public static readonly string	DocumentType =  @"
							<!ELEMENT Components ANY> 
							<!ELEMENT Component ANY> 
							<!ELEMENT Array ANY>
							<!ELEMENT Reference ANY>
							<!ATTLIST Component ID ID #REQUIRED>
							<!ATTLIST Reference RefID IDREF #REQUIRED >
									";


		public XmlDocumentGenerator() {
		}


		public virtual XmlDocument GenerateXml( ObjectGraphInfo objectGraphInfo ) {
			this.objectGraphInfo = objectGraphInfo;
			idToComponentInfo = new Hashtable();
			idToXmlElement = new Hashtable();

			collected = new Hashtable();

			xmlDoc = new XmlDocument();
			xmlDoc.AppendChild( xmlDoc.CreateElement( "Components" ) );

			// handling all known components
			foreach( ComponentInfo componentInfo in objectGraphInfo.ComponentInfos ) {
				// A component already written inside another one's entry is skipped here. Example:
				// if A is listed first and refers to B, B is nested in A and not repeated; if B is
				// listed first, B is written here and A gets a Reference to it.
				if ( !collected.ContainsKey( componentInfo ) ) {
					XmlElement xmlElement = CreateElementForComponent( componentInfo );
					GetNestedElements( componentInfo, xmlElement );

					xmlDoc.DocumentElement.AppendChild( xmlElement );
				}
			}

			return xmlDoc;
		}

		protected virtual XmlElement CreateElementForComponent( ComponentInfo componentInfo ) {
			return CreateElementForComponent(componentInfo, true);
		}

		protected virtual XmlElement CreateElementForComponent( ComponentInfo componentInfo, bool createIDAttribute ) {
			XmlElement xmlElement;

			if ( componentInfo is ArrayInfo ) {
				ArrayInfo	arrayInfo = componentInfo as ArrayInfo;
				xmlElement = xmlDoc.CreateElement( "Array" );

				XmlAttribute elTypeAttribute = xmlDoc.CreateAttribute("ElementType");
				elTypeAttribute.Value = GetTypeName( arrayInfo.Type );
				xmlElement.Attributes.Append( elTypeAttribute ); // Add "Type" attribute
			}
			else {
				xmlElement = xmlDoc.CreateElement( "Component" );

				XmlAttribute typeAttribute = xmlDoc.CreateAttribute("Type");
				typeAttribute.Value = GetTypeName( componentInfo.Type );
				xmlElement.Attributes.Append( typeAttribute ); // Add "Type" attribute
			}

			// Value-type components get no ID attribute, and an ID already registered is not
			// written again, so only the first element for a component carries its ID.
			if ( !(componentInfo.Component is ValueType) ) {
				if ( !idToComponentInfo.ContainsKey( componentInfo.ID ) ) {
					// записываем "id" аттрибуты каждому найденному компоненту
					XmlAttribute idAttribute = xmlDoc.CreateAttribute("ID");
					idAttribute.Value = componentInfo.ID.ToString();
					xmlElement.Attributes.Append( idAttribute );

					idToComponentInfo.Add( componentInfo.ID, componentInfo );
					idToXmlElement.Add( componentInfo.ID, xmlElement );
				}
			}

			if ( !collected.ContainsKey( componentInfo ) ) {
				collected.Add( componentInfo, null );
			}

			return xmlElement;
		}

		public StringDictionary TypesMap {
			get {
				return typesMap;
			}
		}

		public StringDictionary AssembliesMap {
			get {
				return assembliesMap;
			}
		}

		protected virtual string GetTypeName( string fullTypeName ) {
			// The name must contain a comma; the first part is the type and the second the
			// assembly. Lookups go by bare type name, then by the full string, then by assembly:
			// with AssembliesMap["OldAsm"] = "NewAsm", "Ns.T, OldAsm, Culture=neutral" becomes
			// "Ns.T, NewAsm", dropping the remaining parts.
			string[] typeNameParts = fullTypeName.Split( new char[] {',' } );
			string typeName = typeNameParts[ 0 ].Trim();
			string assemblyName = typeNameParts[ 1 ].Trim();

			// check the presence in typesMap
			if ( TypesMap.ContainsKey( typeName ) ) {
				return TypesMap[ typeName ];
			}
			if ( TypesMap.ContainsKey( fullTypeName ) ) {
				return TypesMap[ fullTypeName ];
			}

			// check the presence in assembliesMap
			if ( AssembliesMap.ContainsKey( assemblyName ) ) {
				return typeName + ", " + AssembliesMap[ assemblyName ];
			}

			return fullTypeName;
		}

		/// <summary>
		/// Terrible, but no other ways
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		protected virtual string GetValidElementName( string name ) {
			// The '+' that separates nested type names is not allowed in an XML element name.
			name = name.Replace( "+", "_" );
			return name;
		}

		protected virtual void GetNestedElements( ComponentInfo componentInfo, XmlElement element ) {
			foreach ( ObjectEntryInfo objectEntry in componentInfo.Entries ) {
				XmlElement subelement = xmlDoc.CreateElement( GetValidElementName( objectEntry.Name ) );

				if ( objectEntry is ValueEntryInfo ) {
					ValueEntryInfo valueEntry = objectEntry as ValueEntryInfo;

					if ( valueEntry.Value != null ) {
						XmlAttribute valueAttribute = xmlDoc.CreateAttribute("Value");
						valueAttribute.Value = ConvertValueToString( valueEntry.Value );
						subelement.Attributes.Append( valueAttribute );

						XmlAttribute typeAttribute = xmlDoc.CreateAttribute("Type");
						string pureTypeName = DefaultTypeProvider.Instance.GetTypeName( valueEntry.Value );
						typeAttribute.Value = GetTypeName( pureTypeName );
						subelement.Attributes.Append( typeAttribute );
					}
					else {
						XmlAttribute valueAttribute = xmlDoc.CreateAttribute("Value");
						valueAttribute.Value = "null";
						subelement.Attributes.Append( valueAttribute );
					}
				}
				else if ( objectEntry is ReferenceEntryInfo ) {
					ReferenceEntryInfo refObjEntry = objectEntry as ReferenceEntryInfo;
					// An id already registered in this document normally becomes a Reference,
					// since by default GetIsEnclose nests only unregistered ids; an unregistered
					// id is looked up in the graph, and an id found nowhere leaves the member
					// element empty.
					if ( idToComponentInfo.ContainsKey( refObjEntry.Value.ID ) ) {

						ComponentInfo refComponentInfo = idToComponentInfo[ refObjEntry.Value.ID ] as ComponentInfo;

						if ( GetIsEnclose( componentInfo, objectEntry.Name, refComponentInfo ) ) {
							XmlElement xmlElement = CreateElementForComponent( refComponentInfo );
							GetNestedElements( refComponentInfo, xmlElement );
							subelement.AppendChild( xmlElement );
						}
						else {
							XmlElement xmlElement = GetReferenceElement( refComponentInfo );
							subelement.AppendChild( xmlElement );
						}
					}
					else {
						// возможно, неучтенная ссылка
						ComponentInfo subComponentInfo = objectGraphInfo.GetComponentInfoById( refObjEntry.Value.ID );
						if ( subComponentInfo != null ) {
							if ( GetIsEnclose( componentInfo, objectEntry.Name, subComponentInfo ) ) {
								XmlElement xmlElement = CreateElementForComponent( subComponentInfo );
								GetNestedElements( subComponentInfo, xmlElement );
								subelement.AppendChild( xmlElement );
							}
							else {
								XmlElement xmlElement = GetReferenceElement( subComponentInfo );
								subelement.AppendChild( xmlElement );
							}
						}
					}
				}

				element.AppendChild( subelement );
			}
		}

		protected XmlElement GetReferenceElement( ComponentInfo referenceInfo ) {
			XmlElement xmlElement = xmlDoc.CreateElement( "Reference" );
			XmlAttribute refIDAttribute = xmlDoc.CreateAttribute("RefID");
			refIDAttribute.Value = referenceInfo.ID.ToString();
			xmlElement.Attributes.Append( refIDAttribute );

			return xmlElement;
		}

		public bool IsEnclose {
			get {
				return this.isEnclose;
			}
			set {
				this.isEnclose = value;
			}
		}

		public event EnclosingEventHandler Enclosing;

		/// <summary>
		/// Value-type components are always nested, without raising Enclosing. Otherwise the
		/// default is to nest only components whose ID has not been written yet; handlers can
		/// overwrite IsEnclose on the sender, and that value is the result.
		/// </summary>
		protected virtual bool GetIsEnclose( ComponentInfo componentInfo, string nestedName, ComponentInfo nested ) {
			if ( nested.Component is ValueType ) {
				return true;
			}

			// IsEnclose is assigned before the handlers run, so a value set from outside before
			// GenerateXml does not carry into this decision.
			IsEnclose = !idToComponentInfo.ContainsKey( nested.ID );

			if ( Enclosing != null ) {
				Enclosing( this, new EnclosingArgs( componentInfo, nestedName, nested ) );
			}

			return IsEnclose;
		}

		protected virtual string ConvertValueToString( object value ) {
			if ( value == null ) {
				return "null";
			}
			else if ( value is Enum ) {
				return Convert.ToInt32( value ).ToString();
			}
			else {
				return value.ToString();
			}
		}
	}
}
