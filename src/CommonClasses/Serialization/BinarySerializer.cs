/*
 * Writes a SerializationDataCollection in a compact binary layout. After a header string, each
 * item marked for serialization becomes an Object record. The first object with a given type name
 * and member set is preceded by a TypeDescription record listing its member names and type codes,
 * and later objects with the same layout refer to that table by id. Objects are identified by
 * their position in the collection plus one, so references between them are written as these ids.
 * The writer, tables and collection live in fields reset by each Serialize call, so one instance
 * serializes one stream at a time.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Special.CommonClasses;


namespace Special.CommonClasses.Serialization
{
	public class BinarySerializer: SerializerBase
	{
		/// <summary>
		/// Written first as a length-prefixed string, so every stream starts with this fixed
		/// marker.
		/// </summary>
		public const string IdentificationHeaderString = "Special.CommonClasses.Serialization.BinarySerializer v1.0";

		public BinarySerializer(SerializationHost serializationHost): base(serializationHost)
		{
		}
		public BinarySerializer()
		{
		}

		public override void Serialize(Stream serializationStream, SerializationDataCollection dataCollection)
		{
			if(serializationStream == null)
			{
				throw new ArgumentNullException("serializationStream");
			}
			if(dataCollection == null)
			{
				throw new ArgumentNullException("dataCollection");
			}

			// A new writer and table manager per call restart the type-table ids, so each stream
			// carries its own tables and needs no state from earlier calls.
			writer = new BinaryWriter(serializationStream);
			typeTablesManager = new TypeTablesManager();

			this.dataCollection = dataCollection;

			WriteIdentificationHeader();

			// Skipped items still hold their position in the collection, so the ids of later
			// objects do not shift when one is left out.
			foreach(ComponentSerializationData data in dataCollection)
			{
				if(data.ShouldSerialize)
				{
					string componentTypeName = GetComponentTypeName(data.Component.GetType());

					TypeMembersTable table = GetKnownTypeTable(data, componentTypeName);

					// A TypeDescription is written only the first time its layout appears, and
					// always before the Object record that first uses its id.
					if(table == null)
					{
						table = RegisterType(data, componentTypeName);
						WriteTypeTable(table);
					}
					int typeId = typeTablesManager.GetTableId(table);

					int objectId = GetObjectId(data);

					WriteObject(table, data, typeId, objectId);
				}
			}
			//write end of stream token
			writer.Write((int)BinaryFormatter.RecordType.EndOfStream);
		}

		//identification header
		protected void WriteIdentificationHeader()
		{
			writer.Write(IdentificationHeaderString);
		}

		//support for getting type names and ids
		protected int GetObjectId(ComponentSerializationData data)
		{
			// Ids are 1-based: the first item gets 1, the fifth gets 5.
			return dataCollection.IndexOf(data) + 1;
		}
		protected int GetObjectId(object obj)
		{
			return dataCollection.IndexOf(obj) + 1;
		}

		protected string GetComponentTypeName(Type type)
		{
			// The TypeProvider decides the name stored in the tables; a null name throws here,
			// before any part of the table is written.
			string typeName = TypeProvider.GetTypeName(type);
			if(typeName == null)
			{
				throw new SerializationException(string.Format("Type name cannot be null : [{0}]", ObjectOperations.ToString(type)));
			}
			return typeName;
		}
		
		//getting and matching tables
		protected virtual TypeMembersTable RegisterType(ComponentSerializationData data, string componentTypeName)
		{
			// The table is built from this item's SerializationInfo, so later items reuse it only
			// when their members match.
			TypeMembersTable table = new TypeMembersTable(componentTypeName, data.SerializationInfo);
			typeTablesManager.Add(table);
			return table;
		}
		/// <summary>
		/// One type name can own several tables when its objects carry different member sets; the
		/// first matching table is returned, and null means a new one must be registered.
		/// </summary>
		protected virtual TypeMembersTable GetKnownTypeTable(ComponentSerializationData data, string componentTypeName)
		{
			TypeMembersTableCollection classTables = typeTablesManager[componentTypeName];
			if(classTables == null)
			{
				return null;
			}
			TypeMembersTable suitableTable = null;
			foreach(TypeMembersTable serializationTable in classTables)
			{
				if(CompareSerializationTables(serializationTable, data.SerializationInfo))
				{
					suitableTable = serializationTable;
					break;
				}
			}
			return suitableTable;
		}

		/// <summary>
		/// Member order is ignored. Equal counts plus every name present with the same type code mean
		/// the same set, because SerializationInfo does not allow duplicate names.
		/// </summary>
		protected virtual bool CompareSerializationTables(TypeMembersTable table, SerializationInfo info)
		{
			if(table.Count != info.MemberCount)
			{
				return false;
			}
			foreach(SerializationEntry entry in info)
			{
				if(table[entry.Name] != TypeMembersTable.GetTypeCode(entry.ObjectType))
				{
					return false;
				}
			}
			return true;
		}

		//write table
		protected virtual void WriteTypeTable(TypeMembersTable table)
		{
			//write type discriminator - type table
			writer.Write((int)BinaryFormatter.RecordType.TypeDescription);
			//write type name
			writer.Write(table.TypeName);
			//write count
			writer.Write(table.Count);
			
			//write all memebr entries
			foreach(MembersTableEntry entry in table)
			{
				//write member name
				writer.Write(entry.MemberName);
				//write member type code
				writer.Write((int)entry.TypeCode);
			}
		}

		//write object
		protected virtual void WriteObject(TypeMembersTable table, ComponentSerializationData data, int typeId, int objectId)
		{
			//write type discriminator - revcord
			writer.Write((int)BinaryFormatter.RecordType.Object);
			//write table id
			writer.Write(typeId);
			//write object reference id
			writer.Write(objectId);
			
			// The record header (int kind, table id, object id) is already written; arrays follow
			// with their elements rather than by members.
			if(data is ArraySerializationData)
			{
				WriteObjectsArray(data as ArraySerializationData);
			}
			else
			{
				//if primitive type - write it as primitive, otherwise write by members entries
				TypeCode typeCode = TypeMembersTable.GetTypeCode(data.Component.GetType());
				// When GetTypeCode gives anything but Object, the component is written as one
				// value of that code; otherwise it is written member by member.
				if(typeCode == TypeCode.Object)
				{
					WriteSingleObject(table, data);
				}
				else
				{
					WritePrimitiveObject(data, typeCode);
				}
			}
		}
		//write object - single object
		protected virtual void WriteSingleObject(TypeMembersTable table, ComponentSerializationData data)
		{
			//write object type
			writer.Write((byte)BinaryFormatter.ObjectType.Single);
		
			// Values follow the table's member order, the order WriteTypeTable wrote the names in,
			// so no member names are repeated per object.
			foreach(MembersTableEntry entry in table)
			{
				object member = data.SerializationInfo.GetValue(entry.MemberName, typeof(object));
				WriteMember(entry.TypeCode, member);
			}
		}
		//write object - primitive object
		protected virtual void WritePrimitiveObject(ComponentSerializationData data, TypeCode typeCode)
		{
			//write object type
			writer.Write((byte)BinaryFormatter.ObjectType.Primitive);

			WriteMember(typeCode, data.Component);
		}
		//write object - object array
		protected virtual void WriteObjectsArray(ArraySerializationData data)
		{
			//write object type
			writer.Write((byte)BinaryFormatter.ObjectType.Array);
			
			// After the kind byte come the element type name, the rank, one int length per
			// dimension, then every element.
			Type elementType = data.Array.GetType().GetElementType();
			//write element type name
			string elementTypeName = TypeProvider.GetTypeName(elementType);
			if(elementTypeName == null)
			{
				throw new SerializationException(string.Format("Type name cannot be null : [{0}]", ObjectOperations.ToString(data.Array)));
			}
			writer.Write(elementTypeName);
			//write rank
			writer.Write(data.Array.Rank);

			//write lengths
			foreach(int rankLength in data.Lengths)
			{
				writer.Write(rankLength);
			}
			//write elements of array
			TypeCode elementTypeCode = TypeMembersTable.GetTypeCode(elementType);
			// foreach walks a multi-dimensional array with the last index changing fastest: a 2x3
			// array writes [0,0], [0,1], [0,2], [1,0], [1,1], [1,2].
			foreach(object element in data.Array)
			{
				WriteMember(elementTypeCode, element);
			}
		}

		//----------- Primitive types packing ------------------ begin
		protected void WriteMember(TypeCode typeCode, object data)
		{
			// Null in any slot becomes an int tag equal to TypeCode.Empty, with no value after it.
			if(data == null)
			{
				WriteNull();
				return;
			}
			switch(typeCode)
			{
				case TypeCode.Object:
					// An untyped slot is written with the value's own type code, so a string or a
					// boxed number stays inline and only objects are written as references.
					WriteObjectRef(data, TypeMembersTable.GetTypeCode(data));
					break;

				case TypeCode.Empty:
					WriteNull();
					break;

				case TypeCode.Boolean:
					WriteBoolean((bool)data);
					break;
				case TypeCode.Byte:
					WriteByte((byte)data);
					break;
				case TypeCode.Char:
					WriteChar((char)data);
					break;
				case TypeCode.Decimal:
					WriteDecimal((decimal)data);
					break;
				case TypeCode.Double:
					WriteDouble((double)data);
					break;
				case TypeCode.Int16:
					WriteInt16((short)data);
					break;
				case TypeCode.Int32:
					WriteInt32((int)data);
					break;
				case TypeCode.Int64:
					WriteInt64((long)data);
					break;
				case TypeCode.SByte:
					WriteSByte((sbyte)data);
					break;
				case TypeCode.Single:
					WriteSingle((float)data);
					break;
				case TypeCode.String:
					WriteString((string)data);
					break;
				case TypeCode.UInt16:
					WriteUInt16((ushort)data);
					break;
				case TypeCode.UInt32:
					WriteUInt32((uint)data);
					break;
				case TypeCode.UInt64:
					WriteUInt64((ulong)data);
					break;

				case TypeCode.DateTime:
					WriteDateTime((DateTime)data);
					break;
				//special, for object as type typecode
				default:
					// Of the TypeCode values only DBNull has no case of its own, so it is the one
					// written as an object reference here.
					WriteObjectRef(data, TypeCode.Object);
					break;
			}
		}
		/// <summary>
		/// The null tag is an int, the same width as the type-code tags WriteObjectRef writes, so
		/// both are read the same way.
		/// </summary>
		protected virtual void WriteNull()
		{
			//write type discriminator - NULL
			writer.Write((int)TypeCode.Empty);
		}
		
		/// <summary>
		/// Writes an int type-code tag, then the referenced object's id for Object, or the raw
		/// value through WriteMember for any other code.
		/// </summary>
		protected void WriteObjectRef(object obj, TypeCode typeCode)
		{
			if(obj == null)
			{
				WriteNull();
				return;
			}

			//write type discriminator - object, or primitive type, if one
			writer.Write((int)typeCode);
			
			if(typeCode == TypeCode.Object)
			{
				WriteRealObjectRef(obj);
			}
			else
			{
				WriteMember(typeCode, obj);
			}
		}
		protected void WriteRealObjectRef(object obj)
		{
			// A reference to the second collected object writes tag 1 (TypeCode.Object), then id
			// 2; an object outside the collection writes the Object tag followed by a null tag.
			if(dataCollection.Contains(obj))
			{
				//write object reference id
				int id = GetObjectId(obj);
				writer.Write(id);
			}
			else
			{
				WriteNull();
			}
		}
		protected void WriteValueType(object obj)
		{
			// The (int) unboxing holds only for enums whose underlying type is int; they are
			// written as that plain int.
			if(obj.GetType().IsEnum)
			{
				WriteInt32((int)obj);
			}
			else
			{
				WriteObjectRef(obj, TypeMembersTable.GetTypeCode(obj));
			}
		}
		protected void WriteArray(object obj)
		{
			WriteObjectRef(obj, TypeMembersTable.GetTypeCode(obj));
		}
		
		protected void WriteBoolean(bool val)
		{
			writer.Write(val);
		}
		protected void WriteByte(byte val)
		{
			writer.Write(val);
		}
		protected void WriteChar(char val)
		{
			writer.Write(val);
		}
		protected void WriteDateTime(DateTime val)
		{
			// Only the 8-byte tick count is written; the DateTime's Kind is not kept.
			writer.Write(val.Ticks);
		}
		protected void WriteDecimal(decimal val)
		{
			writer.Write(val);
		}
		protected void WriteDouble(double val)
		{
			writer.Write(val);
		}
		protected void WriteInt16(short val)
		{
			writer.Write(val);
		}
		protected void WriteInt32(int val)
		{
			writer.Write(val);
		}
		protected void WriteInt64(long val)
		{
			writer.Write(val);
		}
		protected void WriteSByte(sbyte val)
		{
			writer.Write(val);
		}
		protected void WriteSingle(float val)
		{
			writer.Write(val);
		}
		protected void WriteString(string val)
		{
			// BinaryWriter prefixes the string's UTF-8 bytes with its length in 7-bit encoded
			// form.
			writer.Write(val);
		}
		protected void WriteTimeSpan(TimeSpan val)
		{
			WriteValueType(val);
		}
		protected void WriteUInt16(ushort val)
		{
			writer.Write(val);
		}
		protected void WriteUInt32(uint val)
		{
			writer.Write(val);
		}
		protected void WriteUInt64(ulong val)
		{
			writer.Write(val);
		}
		//----------- Primitive types packing ------------------ end

		private BinaryWriter writer;
		private SerializationDataCollection dataCollection;
		private TypeTablesManager typeTablesManager;
	}
}
