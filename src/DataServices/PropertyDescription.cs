/*
 * Holds a property's name, type, read and write flags and attributes, all fixed at construction
 * and exposed read-only. The shorter constructors fill in defaults: both flags true unless given,
 * and attributes null.
 */
using System;
using Special.CommonClasses;

namespace Special.DataServices
{
	public class PropertyDescription
	{
		private string name;
		private Type type;
		private bool canRead;
		private bool canWrite;
		private System.Attribute[] attributes;

		public PropertyDescription(string name, Type type) : this(name, type, true, true, null)
		{
		}
		public PropertyDescription(string name, Type type, System.Attribute[] attributes) : this(name, type, true, true, attributes)
		{
		}
		public PropertyDescription(string name, Type type, bool canWrite) : this(name, type, true, canWrite, null)
		{
		}
		public PropertyDescription(string name, Type type, bool canRead, bool canWrite) : this(name, type, canRead, canWrite, null)
		{
		}
		public PropertyDescription(string name, Type type, bool canRead, bool canWrite, System.Attribute[] attributes)
		{
			// An empty name throws ArgumentEmptyStringException and a null type
			// ArgumentNullException; attributes may be null and are kept as null, and a given
			// array is held as passed.
			if (StringOperations.IsEmpty(name))
			{
				throw new ArgumentEmptyStringException("name");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			this.name = name;
			this.type = type;
			this.canRead = canRead;
			this.canWrite = canWrite;
			this.attributes = attributes;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}
		public Type Type
		{
			get
			{
				return type;
			}
		}
		public bool CanRead
		{
			get
			{
				return canRead;
			}
		}
		public bool CanWrite
		{
			get
			{
				return canWrite;
			}
		}
		public System.Attribute[] Attributes
		{
			get
			{
				return attributes;
			}
		}
	}
}
