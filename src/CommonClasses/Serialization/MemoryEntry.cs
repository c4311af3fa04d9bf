/*
 * Named values saved for one object under its comemory id. Values are stored as given and
 * converted only when read, through the Convert class, so a value can be read back as a different
 * type than it was stored as.
 */
using System;
using System.Collections;

namespace Special.CommonClasses.Serialization
{
	[Serializable]
	public class MemoryEntry
	{
		private string comemoryId;
		private Hashtable hashtable = new Hashtable();

		public MemoryEntry(string comemoryId)
		{
			if (comemoryId == null) throw new ArgumentNullException("comemoryId");

			this.comemoryId = comemoryId;
		}


		public string ComemoryId
		{
			get
			{
				return this.comemoryId;
			}
		}

		public void AddValue(string name, object value)
		{
			// Hashtable.Add throws on a null name or on a name already added, so each name is
			// written once per entry.
			hashtable.Add(name, value);
		}

		public object GetValue(string name, Type type)
		{
			// A name never added reads as null: Convert then gives 0, false or an empty string for
			// most getters, while GetValue with a value type throws.
			return Convert.ChangeType(hashtable[name], type);
		}

		public bool GetBoolean(string name)
		{
			return Convert.ToBoolean(hashtable[name]);
		}

		public char GetChar(string name)
		{
			return Convert.ToChar(hashtable[name]);
		}

		[CLSCompliant(false)]
		public sbyte GetSByte(string name)
		{
			return Convert.ToSByte(hashtable[name]);
		}

		/// <summary>
		/// Conversions check range: an int 300 read by GetByte throws OverflowException, while the
		/// string "12" read by GetInt32 parses to 12.
		/// </summary>
		public Byte GetByte(string name)
		{
			return Convert.ToByte(hashtable[name]);
		}

		public Int16 GetInt16(string name)
		{
			return Convert.ToInt16(hashtable[name]);
		}

		[CLSCompliant(false)]
		public UInt16 GetUInt16(string name)
		{
			return Convert.ToUInt16(hashtable[name]);
		}

		public int GetInt32(string name)
		{
			return Convert.ToInt32(hashtable[name]);
		}

		[CLSCompliant(false)]
		public UInt32 GetUInt32(string name)
		{
			return Convert.ToUInt32(hashtable[name]);
		}

		public Int64 GetInt64(string name)
		{
			return Convert.ToInt64(hashtable[name]);
		}

		[CLSCompliant(false)]
		public UInt64 GetUInt64(string name)
		{
			return Convert.ToUInt64(hashtable[name]);
		}

		public float GetSingle(string name)
		{
			return Convert.ToSingle(hashtable[name]);
		}

		public double GetDouble(string name)
		{
			return Convert.ToDouble(hashtable[name]);
		}

		public decimal GetDecimal(string name)
		{
			return Convert.ToDecimal(hashtable[name]);
		}

		public DateTime GetDateTime(string name)
		{
			return Convert.ToDateTime(hashtable[name]);
		}

		public string GetString(string name)
		{
			return Convert.ToString(hashtable[name]);
		}
	}
}
