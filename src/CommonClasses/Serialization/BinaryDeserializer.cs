namespace Special.CommonClasses.Serialization {
	using System;
	using System.IO;
	using System.Collections;
	using System.Runtime.Serialization;

	/// <summary>
	/// Summary description for BinaryDeserializer.
	/// </summary>
	public partial class BinaryDeserializer : DeserializerBase {
		private BinaryReader			reader;
		private Hashtable				idToObject;
		private SerializationDataCollection	dataCollection;

		private TypeTablesManager		typeTablesManager;

		public BinaryDeserializer( SerializationHost serializationHost ) : base( serializationHost ) {
		}

		/// <summary>
		/// Records are read until one whose type is neither Object nor TypeDescription. References
		/// are resolved only after the last record, so a member may refer to an object whose record
		/// comes later in the stream.
		/// </summary>
		public override SerializationDataCollection DeserializeData(Stream serializationStream) {
			reader = new BinaryReader( serializationStream );

			// read initial SerializatoinIdentificationHeader
			if ( !ReadIdentificationHeader() ) {
				throw new NotSupportedException( "Given stream has unknown formatting" );
			}

			// Create the hashtable of object being read
			idToObject = new Hashtable();

			// Create the type description tables manager
			typeTablesManager = new TypeTablesManager();

			// Create the dataCollection object
			dataCollection = new SerializationDataCollection( DataCollectionUsage.ForDeserialization );

			// Read records -- and create SerializationData's
			do {

			}
			while ( ReadRecord() );

			// after reading
			UnwrapObjectReferences( dataCollection );

			return dataCollection;
		}

		/// <summary>
		/// Reads well known sring "Special.CommonClasses.Serialization.BinarySerializer v1.0"
		/// </summary>
		/// <returns></returns>
		protected bool ReadIdentificationHeader() {
			// The position is saved so that a failed check can put the stream back, but only if
			// the stream can seek.
			long streamPosition = reader.BaseStream.Position;

			// This reads a length-prefixed string. If the stream is too short, BinaryReader throws
			// EndOfStreamException instead of this method returning false.
			string idString = reader.ReadString();

			if ( BinarySerializer.IdentificationHeaderString.Equals( idString ) ) {
				return true;
			}

			// returning to old position
			if ( reader.BaseStream.CanSeek ) {
				reader.BaseStream.Position = streamPosition;
			}
			return false;
		}

		protected override object ObjectFromId( int id ) {
			return idToObject[ id ];
		}

		protected bool ReadRecord() {
			// The record type is an Int32. Any value other than Object or TypeDescription stops
			// the loop, so such a value acts as the end marker.
			BinaryFormatter.RecordType recordType = (BinaryFormatter.RecordType) reader.ReadInt32();

			switch( recordType ) {
				case BinaryFormatter.RecordType.Object:
					ReadObject();
					return true;
				case BinaryFormatter.RecordType.TypeDescription:
					ReadTypeDescription();
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Layout is the type table id, the object id, then one byte for the container kind. The
		/// table must come from an earlier TypeDescription record.
		/// </summary>
		protected void ReadObject() {
			int typeTableId = reader.ReadInt32();
			int objectId = reader.ReadInt32();
			TypeMembersTable typeMembersTable = typeTablesManager[ typeTableId ];

			if ( typeMembersTable == null ) {
				throw new SerializationException( "Unknown type description table Id founded in stream" );
			}

			string elementTypeName = typeMembersTable.TypeName;

			// resolving type class
			Type elementType = GetElementTypeByName( elementTypeName );

			// what kind of container we have here: object[]/multidimensionalArray[,]
			BinaryFormatter.ObjectType objectType =  (BinaryFormatter.ObjectType) reader.ReadByte();

			// Object ids must be unique within a stream, because a repeated id makes the
			// Hashtable.Add below throw.
			ComponentSerializationData data = null;
			switch( objectType ) {
				case BinaryFormatter.ObjectType.Primitive: // object
					data = ReadPrimitiveObject( elementType, typeMembersTable );
					break;
				case BinaryFormatter.ObjectType.Single: // object
					data = ReadSingleObject( elementType, typeMembersTable );
					break;
				case BinaryFormatter.ObjectType.Array: // array
					data = ReadObjectsArray();
					break;
				default:
					break;
			}

			// storing object in objectid->object
			idToObject.Add( objectId, data.Component );


			// here we should create datainfo object and add it to dataCollection
			// after this we will unwrap all references (object, type)
			dataCollection.Add( data );
		}

		/// <summary>
		/// A primitive record is one bare value with no member table. The value's type code comes
		/// from the resolved element type.
		/// </summary>
		protected ComponentSerializationData ReadPrimitiveObject( Type componentType, TypeMembersTable table ) {
			TypeCode typeCode = TypeMembersTable.GetTypeCode( componentType );

			object value = ReadMember( typeCode );
			return new ComponentSerializationData( value );
		}

		protected ComponentSerializationData ReadSingleObject( Type componentType, TypeMembersTable table ) {
			// reading objects fields
			SerializationInfo serializationInfo = ReadObjectMembers( componentType, table );

			// create uninitialized object
			object obj = CreateComponent( componentType, serializationInfo );

			return new ComponentSerializationData( obj, serializationInfo );
		}

		/// <summary>
		/// Layout is the element type name, the rank, one Int32 length per dimension, then the
		/// values with the last index changing fastest. Example: rank 2 with lengths 2 and 3 gives
		/// 6 values.
		/// </summary>
		protected ArraySerializationData ReadObjectsArray() {

			// reading type
			string arrayElementTypeName = reader.ReadString();
			// resolving type
			Type componentType = GetElementTypeByName( arrayElementTypeName );

			// читаем rank
			int rank = reader.ReadInt32();
			int[] lengths = new int[ rank ];

			// читаем lengthi
			long totalLen = 1;
			// totalLen is a long so that the product of the lengths does not wrap at 32 bits.
			for ( int i = 0; i < rank; i ++ ) {
				lengths[ i ] = reader.ReadInt32();
				totalLen *= lengths[ i ];
			}

			// create the array to hold the values
			System.Array array = System.Array.CreateInstance( componentType, lengths );

			// here we are just creating data serialization info object -- and storing him in the list
			// after this we will collect values into this object

			// create serialization data holder
			ArraySerializationData data = new ArraySerializationData( array );

			// reading values
			TypeCode componentTypeCode = TypeMembersTable.GetTypeCode( componentType );
			for( long index = 0; index < totalLen; index ++ ) {
				object value = ReadMember( componentTypeCode );
				// Values go into References, not into the final array. Object references are
				// swapped in later by UnwrapArray.
				data.References.SetValue( value, GetIndices( data.References, index ) );
			}

			return data;
		}

		protected object ReadObjectRef() {
			// An Int32 type code comes first. Empty means null, Object is followed by an object
			// id, and anything else is an inline value.
			TypeCode memberTypeCode = (TypeCode) reader.ReadInt32();

			// returned a null
			if ( memberTypeCode == TypeCode.Empty ) {
				return null;
			}
			if ( memberTypeCode == TypeCode.Object ) {
				return ReadRealObjectRef();
			}
			// returned a member (value type)
			else {
				return ReadMember( memberTypeCode );
			}
		}

		protected object ReadRealObjectRef() {
			int id = reader.ReadInt32();
			// Object id 0 is reserved for null.
			if ( id == 0 ) {
				return null;
			}
			else {
				// returning object reference
				return new BinaryFormatter.ObjectReference( id );
			}
		}

		/// <summary>
		/// The order and width of each read must match the writer exactly. Empty consumes no bytes.
		/// </summary>
		protected object ReadMember( TypeCode typeCode ) {
			switch ( typeCode ) {
				case TypeCode.Empty:
					return null;
				case TypeCode.Boolean:
					return reader.ReadBoolean();
				case TypeCode.Byte:
					return reader.ReadByte();
				case TypeCode.Char:
					return reader.ReadChar();
				case TypeCode.Decimal:
					return reader.ReadDecimal();
				case TypeCode.Double:
					return reader.ReadDouble();
				case TypeCode.Int16:
					return reader.ReadInt16();
				case TypeCode.Int32:
					return reader.ReadInt32();
				case TypeCode.Int64:
					return reader.ReadInt64();
				case TypeCode.Object:
					return ReadObjectRef();
				case TypeCode.SByte:
					return reader.ReadSByte();
				case TypeCode.Single:
					return reader.ReadSingle();
				case TypeCode.String:
					return reader.ReadString();
				case TypeCode.UInt16:
					return reader.ReadUInt16();
				case TypeCode.UInt32:
					return reader.ReadUInt32();
				case TypeCode.UInt64:
					return reader.ReadUInt64();
				case TypeCode.DateTime:
					// Only ticks are stored, so the value comes back with
					// DateTimeKind.Unspecified.
					return new DateTime( reader.ReadInt64() ); // ticks
				default:
					throw new SerializationException( "Undefined TypeCode value" );
			}
		}

		/// <summary>
		/// Members are read in the order of the table rows, so the stream must hold them in that
		/// same order.
		/// </summary>
		protected SerializationInfo ReadObjectMembers( Type componentType, TypeMembersTable table ) {
			// create uninitialized SerializationInfo which will store fields
			SerializationInfo serializationInfo = new SerializationInfo( componentType, new FormatterConverter() );

			// reading fields from rows of Table
			foreach ( MembersTableEntry memberEntry in table ) {
				// The value is read outside the try. This way a failing AddValue, such as one for
				// a duplicate member name, still leaves the stream at the next member, and the
				// failure goes to the host.
				object value = ReadMember( memberEntry.TypeCode );
				try {
					serializationInfo.AddValue( memberEntry.MemberName, value ); // add member to SerializationInfo table of current object
				}
				catch ( Exception e ) {
					HandleException( e );
				}
			}

			return serializationInfo;
		}
	}
}
