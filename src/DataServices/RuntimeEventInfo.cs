/*
 * Base for EventInfo objects built at run time from a declaring type, a name and an attribute list
 * rather than from metadata. It answers attribute queries from the stored list and reports the
 * declaring type as the reflected type. The accessor lookups throw, and subclasses supply handler
 * logic through the abstract AddEventHandler and RemoveEventHandler.
 */
using System;
using System.Collections;
using System.Reflection;
using Special.CommonClasses;

namespace Special.DataServices
{
	/// <summary>
	/// Provides a base functionality for runtime generated events info.
	/// </summary>
	public abstract class RuntimeEventInfo : EventInfo
	{
		private Attribute[] attributes;
		private Type declaringType;
		private string name;

		#region Constructors

		public RuntimeEventInfo(Type declaringType, string name, Attribute[] attributes)
		{
			if (declaringType == null)
			{
				throw new ArgumentNullException("declaringType");
			}
			if (StringOperations.IsEmpty(name))
			{
				throw new ArgumentException("name is empty", "name");
			}
			this.declaringType = declaringType;
			this.name = name;
			// A null list becomes an empty array so the attribute methods can loop without a null
			// check.
			this.attributes = attributes == null ? new Attribute[0] : attributes;
		}
		public RuntimeEventInfo(Type declaringType, string name) : this(declaringType, name, null)
		{
		}

		#endregion

		#region Attributes

		public override object[] GetCustomAttributes(bool inherit)
		{
			// Returns the stored array itself; inherit is ignored since attributes come only from
			// this list.
			return attributes;
		}
		public override object[] GetCustomAttributes(Type attributeType, bool inherit)
		{
			ArrayList attributesList = new ArrayList();
			foreach(Attribute attribute in attributes)
			{
				// IsInstanceOfType also matches subclasses, so asking for Attribute returns every
				// stored attribute.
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

		public override EventAttributes Attributes
		{
			get
			{
				return EventAttributes.None;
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
				return declaringType;
			}
		}

		public override string Name
		{
			get
			{
				return name;
			}
		}

		public override MethodInfo GetAddMethod(bool nonPublic)
		{
			// Asking for the add accessor throws; handlers are attached through this class's own
			// AddEventHandler.
			throw new NotSupportedException(
				"Standart GetAddMethod & AddEventHandler methods for Special.DataServices.RuntimeEventInfo not supported." +
				"Use new AddEventHandler via Special.DataServices.RuntimeEventInfo reference.");
		}
		/// <summary>
		/// Declared without override, so subclass implementations are reached through a reference
		/// typed as RuntimeEventInfo or a subclass.
		/// </summary>
		public abstract void AddEventHandler(object target, Delegate handler);

		public override MethodInfo GetRemoveMethod(bool nonPublic)
		{
			throw new NotSupportedException(
				"Standart GetRemoveMethod & RemoveEventHandler methods for Special.DataServices.RuntimeEventInfo not supported." +
				"Use new RemoveEventHandler via Special.DataServices.RuntimeEventInfo reference.");
		}
		public abstract void RemoveEventHandler(object target, Delegate handler);

		public override MethodInfo GetRaiseMethod(bool nonPublic)
		{
			throw new NotSupportedException("Raise method for Special.DataServices.RuntimeEventInfo not supported");
		}

		public override string ToString()
		{
			// Doubled braces are literal, giving text such as {event 'Changed' in
			// Special.DataServices.Folder}.
			return String.Format("{{event '{0}' in {1}}}", name, declaringType.FullName);
		}
	}
}
