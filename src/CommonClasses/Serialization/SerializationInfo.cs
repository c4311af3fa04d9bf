using System;
using System.Collections;
using System.Reflection;
using SerInfo = System.Runtime.Serialization.SerializationInfo;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Information about serialized object. Serialization host
	/// returns this object when serialization is requested.
	/// </summary>
	public class SerializationInfo : IEnumerable
	{
		/// <summary>
		/// Wraps the framework SerializationInfo. The SerInfo alias avoids a clash with this
		/// class's own name.
		/// </summary>
		private SerInfo serializationInfo;
		/// <summary>
		/// Looked up once per AppDomain and shared by all instances.
		/// </summary>
		private static MethodInfo updateValueInfo;

		static SerializationInfo()
		{
			// UpdateValue is a non-public framework member. GetMethod returns null when it isn't
			// found, so the UpdateValue methods depend on the running framework having it.
			updateValueInfo = typeof(SerInfo).GetMethod("UpdateValue", BindingFlags.Instance | BindingFlags.NonPublic);
		}

		/// <summary>
		/// Initializes a new instance of SerializationInfo
		/// </summary>
		/// <param name="type"></param>
		/// <param name="formatterConverter"></param>
		public SerializationInfo(Type type, IFormatterConverter formatterConverter)
		{
			// The framework constructor throws ArgumentNullException for a null type or converter.
			serializationInfo = new SerInfo(type, formatterConverter);
		}

		public void UpdateValue(string name, object value, Type type)
		{
			// Exceptions from the invoked method reach the caller wrapped in
			// TargetInvocationException.
			updateValueInfo.Invoke(serializationInfo, new object[] {name, value, type});
		}

		public void UpdateValue(string name, object value)
		{
			// A null value carries no type, so it is recorded as object.
			if (value == null)
				UpdateValue(name, value, typeof(object));
			else
				UpdateValue(name, value, value.GetType());
		}
		/// <summary>
		/// Gets or sets the full type of serialized object
		/// </summary>
		public string FullTypeName
		{
			// Changing this alters the type name a formatter writes, so data can be read back as a
			// different type.
			get {return serializationInfo.FullTypeName;}
			set {serializationInfo.FullTypeName = value;}
		}

		/// <summary>
		/// Gets or sets the name of assemlby of the serialized object
		/// </summary>
		public string AssemblyName
		{
			// Like FullTypeName, this is written as given, with no check that the assembly exists.
			get {return serializationInfo.AssemblyName;}
			set {serializationInfo.AssemblyName = value;}
		}

		/// <summary>
		/// Gets the count of serialized members
		/// </summary>
		public int MemberCount
		{
			// This counts the stored entries, one per distinct name.
			get {return serializationInfo.MemberCount;}
		}

		/// <summary>
		/// Sets the type of serialized object
		/// </summary>
		/// <param name="type"></param>
		public void SetType(Type type)
		{
			// This sets both FullTypeName and AssemblyName from the type.
			serializationInfo.SetType(type);
		}

		#region AddValue
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		/// <param name="type">The value's type</param>
		public void AddValue(string name, object value, Type type)
		{
			// The framework throws SerializationException when the name already exists.
			// UpdateValue is the way to replace an entry.
			serializationInfo.AddValue(name, value, type);
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, object value)
		{
			// Without an explicit type, the value's runtime type is recorded, or object for null.
			serializationInfo.AddValue(name, value);
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, bool value)
		{
			// Each typed overload records the exact primitive type, so the matching Get method
			// finds the stored type it expects.
			serializationInfo.AddValue(name, value, typeof(bool));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, char value)
		{
			serializationInfo.AddValue(name, value, typeof(char));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		[CLSCompliant(false)]
		public void AddValue(string name, sbyte value)
		{
			// The unsigned and sbyte overloads are marked non-CLS. Callers in languages without
			// these types use the signed overloads.
			serializationInfo.AddValue(name, value, typeof(sbyte));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, byte value)
		{
			serializationInfo.AddValue(name, value, typeof(byte));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, short value)
		{
			serializationInfo.AddValue(name, value, typeof(short));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		[CLSCompliant(false)]
		public void AddValue(string name, ushort value)
		{
			serializationInfo.AddValue(name, value, typeof(ushort));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, int value)
		{
			serializationInfo.AddValue(name, value, typeof(int));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		[CLSCompliant(false)]
		public void AddValue(string name, uint value)
		{
			serializationInfo.AddValue(name, value, typeof(uint));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, long value)
		{
			serializationInfo.AddValue(name, value, typeof(long));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		[CLSCompliant(false)]
		public void AddValue(string name, ulong value)
		{
			serializationInfo.AddValue(name, value, typeof(ulong));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, float value)
		{
			serializationInfo.AddValue(name, value, typeof(float));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, double value)
		{
			serializationInfo.AddValue(name, value, typeof(double));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, decimal value)
		{
			serializationInfo.AddValue(name, value, typeof(decimal));
		}
		/// <summary>
		/// Adds a value to serialized data
		/// </summary>
		/// <param name="name">Name of value</param>
		/// <param name="value">The value itself</param>
		public void AddValue(string name, DateTime value)
		{
			serializationInfo.AddValue(name, value, typeof(DateTime));
		}
		#endregion
		#region GetValue
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <param name="type">Type of value to get</param>
		/// <returns></returns>
		public object GetValue(string name, Type type)
		{
			// A missing name throws SerializationException. A stored value of another type goes
			// through the converter given at construction.
			return serializationInfo.GetValue(name, type);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public bool GetBoolean(string name)
		{
			// The typed getters convert through the same converter, so the stored type may differ
			// from the one requested.
			return serializationInfo.GetBoolean(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public char GetChar(string name)
		{
			return serializationInfo.GetChar(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public sbyte GetSByte(string name)
		{
			return serializationInfo.GetSByte(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public byte GetByte(string name)
		{
			return serializationInfo.GetByte(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public short GetInt16(string name)
		{
			return serializationInfo.GetInt16(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public ushort GetUInt16(string name)
		{
			return serializationInfo.GetUInt16(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public int GetInt32(string name)
		{
			// For example, a value stored by AddValue(name, short) can be read here as an int
			// through the converter.
			return serializationInfo.GetInt32(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public uint GetUInt32(string name)
		{
			return serializationInfo.GetUInt32(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public long GetInt64(string name)
		{
			return serializationInfo.GetInt64(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public ulong GetUInt64(string name)
		{
			return serializationInfo.GetUInt64(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public float GetSingle(string name)
		{
			return serializationInfo.GetSingle(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public double GetDouble(string name)
		{
			return serializationInfo.GetDouble(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public decimal GetDecimal(string name)
		{
			return serializationInfo.GetDecimal(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public DateTime GetDateTime(string name)
		{
			return serializationInfo.GetDateTime(name);
		}
		/// <summary>
		/// Gets the stored value
		/// </summary>
		/// <param name="name">Name of the value</param>
		/// <returns></returns>
		public string GetString(string name)
		{
			// A stored null comes back as null, not as an empty string.
			return serializationInfo.GetString(name);
		}
		#endregion
		/// <summary>
		/// The non-generic interface forwards to the typed enumerator, so foreach over this class
		/// yields SerializationEntry items.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public SerializationInfoEnumerator GetEnumerator()
		{
			// Entries come back in the order they were added. TypeMembersTable relies on this
			// order to build its rows.
			return serializationInfo.GetEnumerator();
		}

		public static implicit operator SerInfo(SerializationInfo info)
		{
			// The wrapped instance itself is returned, so changes made through either object are
			// visible to both. A null wrapper throws here.
			return info.serializationInfo;
		}
	}

	
	
}
