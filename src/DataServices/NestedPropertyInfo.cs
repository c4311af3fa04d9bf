/*
 * Describes a property whose value, readability, writability and index parameters are answered by
 * the object being read, which must implement IPropertyValueProvider. Each per-object call checks
 * the object against DeclaringType and then forwards to the provider with this description, so one
 * description serves every instance of the type. CanRead and CanWrite report true for the type as
 * a whole, while CanReadProperty and CanWriteProperty ask the object.
 */
using System;
using System.Reflection;
using System.Globalization;
using Special.DataServices;

namespace Special.DataServices
{
	/// <summary>
	/// Represents a property that is processed on the way specified in the class that declares property (<see cref="IPropertyValueProvider"/> implementator).
	/// </summary>
	public class NestedPropertyInfo : RuntimePropertyInfo
	{
		#region Constructors

		public NestedPropertyInfo(Type declaringType, Type propertyType, string name, Attribute[] attributes) : base(declaringType, propertyType, name, attributes)
		{
			// Checked once here so the provider casts in the per-object methods succeed for any
			// object that passes ValidateObj.
			if (!typeof(IPropertyValueProvider).IsAssignableFrom(declaringType))
			{
				throw new ArgumentException(
					String.Format("Property declaring type '{0}' should implement Special.DataServices.ProvidedPropertyInfo interface.",
					declaringType));
			}
		}
		public NestedPropertyInfo(Type declaringType, Type propertyType, string name) : this(declaringType, propertyType, name, null)
		{
		}

		#endregion

		#region Get\Set
		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public virtual bool CanReadProperty(object obj)
		{
			ValidateObj(obj);
			return (obj as IPropertyValueProvider).CanReadProperty(this);
		}

		public override bool CanWrite
		{
			get
			{
				return true;
			}
		}

		public virtual bool CanWriteProperty(object obj)
		{
			ValidateObj(obj);
			return (obj as IPropertyValueProvider).CanWriteProperty(this);
		}

		public override MethodInfo GetGetMethod(bool nonPublic)
		{
			// The accessor MethodInfo objects come from static members of ProvidedPropertyInfo,
			// not from this property, and nonPublic is ignored.
			return ProvidedPropertyInfo.GetMethodInfo;
		}

		public override MethodInfo GetSetMethod(bool nonPublic)
		{
			return ProvidedPropertyInfo.SetMethodInfo;
		}

		public override MethodInfo[] GetAccessors(bool nonPublic)
		{
			return ProvidedPropertyInfo.Accessors;
		}

		public override ParameterInfo[] GetIndexParameters()
		{
			// Index parameters are answered by each object, so callers use the overload that takes
			// the object.
			throw new NotSupportedException("Standart GetIndexParameters method withowt parameters not supported." +
				"Use GetIndexParameters(object obj).");
		}
		/// <summary>
		/// Returns the index parameters of the specified instance.
		/// </summary>
		public ParameterInfo[] GetIndexParameters(object obj)
		{
			ValidateObj(obj);
			return (obj as IPropertyValueProvider).GetIndexParameters(this);
		}

		protected virtual void ValidateObj(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (!DeclaringType.IsAssignableFrom(obj.GetType()))
			{
				throw new ArgumentException(
					String.Format("reflected object should be of {0} type.", DeclaringType),
					"obj");
			}
		}

		public override object GetValue(object obj, object[] index)
		{
			ValidateObj(obj);
			// The short overloads read with the current culture; the long ones pass the given
			// culture and ignore binding flags and binder.
			return (obj as IPropertyValueProvider).GetPropertyValue(this, obj, index, CultureInfo.CurrentCulture);
		}
		public override object GetValue(object obj, BindingFlags bindingFlags, Binder binder, object[] index, CultureInfo culture)
		{
			ValidateObj(obj);
			return (obj as IPropertyValueProvider).GetPropertyValue(this, obj, index, culture);
		}

		public virtual object GetValue(object obj)
		{
			ValidateObj(obj);
			// A null index array means the property is read without index arguments.
			return GetValue(obj, null);
		}

		public override void SetValue(object obj, object value, object[] index)
		{
			ValidateObj(obj);
			(obj as IPropertyValueProvider).SetPropertyValue(this, obj, value, index, CultureInfo.CurrentCulture);
		}
		public override void SetValue(object obj, object value, BindingFlags bindingFlags, Binder binder, object[] index, CultureInfo culture)
		{
			ValidateObj(obj);
			(obj as IPropertyValueProvider).SetPropertyValue(this, obj, value, index, culture);
		}

		public virtual void SetValue(object obj, object value)
		{
			ValidateObj(obj);
			// Forwards with a null index, so the value is set without index arguments.
			SetValue(obj, value, null);
		}
		#endregion
	}
}
