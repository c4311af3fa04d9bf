/*
 * Base for PropertyInfo objects built at run time from a declaring type, a property type, a name
 * and an attribute list. Argument checks, attribute queries and the identity members live here,
 * while value access and accessor methods are left to subclasses such as NestedPropertyInfo.
 */
using System;
using System.Collections;
using System.Reflection;
using Special.CommonClasses;

namespace Special.DataServices
{
	/// <summary>
	/// Provides a base functionality for runtime generated property info.
	/// </summary>
	public abstract class RuntimePropertyInfo : PropertyInfo
	{
		private Attribute[] attributes;
		private Type declaringType;
		private Type propertyType;
		private string name;

		#region Constructors

		public RuntimePropertyInfo(Type declaringType, Type propertyType, string name, Attribute[] attributes)
		{
			if (declaringType == null)
			{
				throw new ArgumentNullException("declaringType");
			}
			if (propertyType == null)
			{
				throw new ArgumentNullException("propertyType");
			}
			if (StringOperations.IsEmpty(name))
			{
				throw new ArgumentException("name is empty", "name");
			}
			this.declaringType = declaringType;
			this.propertyType = propertyType;
			this.name = name;
			// A null list becomes an empty array so the attribute methods can loop without a null
			// check.
			this.attributes = attributes == null ? new Attribute[0] : attributes;
		}
		public RuntimePropertyInfo(Type declaringType, Type propertyType, string name) : this(declaringType, propertyType, name, null)
		{
		}

		#endregion

		#region Attributes

		public override object[] GetCustomAttributes(bool inherit)
		{
			return attributes;
		}
		public override object[] GetCustomAttributes(Type attributeType, bool inherit)
		{
			ArrayList attributesList = new ArrayList();
			foreach(Attribute attribute in attributes)
			{
				if (attributeType.IsInstanceOfType(attribute))
				{
					attributesList.Add(attribute);
				}
			}
			// Typed as attributeType, as the framework's attribute lookup casts it.
			return (object[])attributesList.ToArray(attributeType);
		}
		public override bool IsDefined(Type attributeType, bool inherit)
		{
			foreach(Attribute attribute in attributes)
			{
				if (attributeType.IsInstanceOfType(attribute))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		public override PropertyAttributes Attributes
		{
			get
			{
				return PropertyAttributes.None;
			}
		}

		public override Type DeclaringType
		{
			get
			{
				return declaringType;
			}
		}

		public override Type ReflectedType
		{
			get
			{
				// Run-time properties have no separate reflecting type, so ReflectedType equals
				// DeclaringType.
				return declaringType;
			}
		}

		public override Type PropertyType
		{
			get
			{
				return propertyType;
			}
		}

		public override string Name
		{
			get
			{
				return name;
			}
		}

		public override string ToString()
		{
			// Doubled braces are literal, giving text such as {property 'Name' in
			// Special.DataServices.Folder}.
			return String.Format("{{property '{0}' in {1}}}", name, declaringType.FullName);
		}
	}
}
