using System;
using System.Runtime.Serialization;
using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// This is a struct with read-only fields, so entries are copied by value and never change once
	/// built.
	/// </summary>
	public struct MembersTableEntry
	{
		private string memberName;
		private TypeCode typeCode;

		public MembersTableEntry(string memberName, TypeCode typeCode)
		{
			this.memberName = memberName;
			this.typeCode = typeCode;
		}

		public string MemberName
		{
			get {return memberName;}
		}

		public TypeCode TypeCode
		{
			get {return typeCode;}
		}
	}

	/// <summary>
	/// Represents a type members table.
	/// </summary>
	public class TypeMembersTable : TypedCollection
	{
		private string typeName;

		/// <summary>
		/// Creates an instance of the TypeMemebersTable class based on
		/// the specified type name and serialization info.
		/// </summary>
		/// <param name="typeName">The full name of a type the table represents.</param>
		/// <param name="info">An instance of the SerializationInfo that specifies
		/// members of the type to write into this table.</param>
		public TypeMembersTable(string typeName, SerializationInfo info)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");
			if (info == null)
				throw new ArgumentNullException("info");

			this.typeName = typeName;
			// Rows follow the info's entry order, which is the order the values were added.
			foreach (SerializationEntry entry in info)
			{
				// A null ObjectType maps to TypeCode.Empty.
				TypeCode typeCode = GetTypeCode(entry.ObjectType);
				List.Add(new MembersTableEntry(entry.Name, typeCode));
			}
		}

		/// <summary>
		/// Creates an instance of the TypeMembersTable
		/// </summary>
		/// <param name="typeName">Name of type</param>
		/// <param name="members">Members of type</param>
		public TypeMembersTable(string typeName, MembersTableEntry[] members)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");
			if (members == null)
				throw new ArgumentNullException("members");

			this.typeName = typeName;
			foreach (MembersTableEntry memberEntry in members)
			{
				List.Add(new MembersTableEntry(memberEntry.MemberName, memberEntry.TypeCode));
			}
		}

		protected override Type ItemType
		{
			get {return typeof(MembersTableEntry);}
		}

		/// <summary>
		/// Gets the type name this table represents
		/// </summary>
		public string TypeName
		{
			get {return typeName;}
		}

		/// <summary>
		/// Determines if the current table contains the specified member
		/// </summary>
		/// <param name="memberName"></param>
		/// <returns></returns>
		public bool Contains(string memberName)
		{
			foreach (MembersTableEntry entry in this)
			{
				// String == compares ordinally and is case-sensitive. The first matching row wins.
				if (entry.MemberName == memberName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the type code of a member using its name
		/// </summary>
		public TypeCode this[string memberName]
		{
			get
			{
				foreach (MembersTableEntry entry in this) 
				{
					if (entry.MemberName == memberName)
						return entry.TypeCode;
				}
				// DBNull marks a member that isn't in the table, because Empty already means a
				// null-typed member.
				return TypeCode.DBNull;
			}
		}

		/// <summary>
		/// Returns a type code of the specified object's type
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static TypeCode GetTypeCode(object obj)
		{
			// A variable typed object that holds a Type comes here and gets Object, not the code
			// of that type.
			if (obj == null)
				return TypeCode.Empty;
			return GetTypeCode(obj.GetType());
		}

		/// <summary>
		/// Returns a type code of the specified type
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static TypeCode GetTypeCode(Type type)
		{
			if (type == null)
				return TypeCode.Empty;

			// avoiding types enum dosent supported in a .net compact framework
			if (type.IsEnum) return TypeCode.Int32;
			// Only exact matches count. Nullable forms, subclasses and all other types fall
			// through to Object.
			if (type == typeof(string))   return TypeCode.String;
			if (type == typeof(bool))     return TypeCode.Boolean;
			if (type == typeof(char))     return TypeCode.Char;
			if (type == typeof(sbyte))    return TypeCode.SByte;
			if (type == typeof(byte))     return TypeCode.Byte;
			if (type == typeof(short))    return TypeCode.Int16;
			if (type == typeof(int))      return TypeCode.Int32;
			if (type == typeof(long))     return TypeCode.Int64;
			if (type == typeof(float))    return TypeCode.Single;
			if (type == typeof(double))   return TypeCode.Double;
			if (type == typeof(DateTime)) return TypeCode.DateTime;
			if (type == typeof(decimal))  return TypeCode.Decimal;
			if (type == typeof(ushort))   return TypeCode.UInt16;
			if (type == typeof(uint))     return TypeCode.UInt32;
			if (type == typeof(ulong))    return TypeCode.UInt64;
			
			return TypeCode.Object;
		}
	}
}
