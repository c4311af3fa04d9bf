using System;
using System.Reflection;
using System.Globalization;

namespace Special.DataServices
{
	/// <summary>
	/// A PropertyInfo whose capabilities, index parameters and values all come from an
	/// IPropertyValueProvider instead of compiled metadata.
	/// </summary>
	public class ProvidedPropertyInfo : RuntimePropertyInfo
	{
		#region static variables

		/// <summary>
		/// Static variable that represents <see cref="MethodInfo">method's info</see> for
		/// <see cref="IPropertyValueProvider.GetPropertyValue(PropertyInfo,object,object[],CultureInfo)">IPropertyValueProvider.GetPropertyValue</see>
		/// method.
		/// </summary>
		public static readonly MethodInfo GetMethodInfo;
		/// <summary>
		/// Static variable that represents <see cref="MethodInfo">method's info</see> for
		/// <see cref="IPropertyValueProvider.SetPropertyValue(PropertyInfo,object,object,object[],CultureInfo)">IPropertyValueProvider.SetPropertyValue</see>
		/// method.
		/// </summary>
		public static readonly MethodInfo SetMethodInfo;
		/// <summary>
		/// Static variable that represents <see cref="System.Array">array</see> of 
		/// <see cref="MethodInfo">method's info</see> containing <see cref="GetMethodInfo">getter's</see>
		/// and <see cref="SetMethodInfo">setter's</see> infos.
		/// </summary>
		public static readonly MethodInfo[] Accessors;

		// static constructor
		static ProvidedPropertyInfo( )
		{
			// GetMethod by name alone. Each name must stay unique on the interface, or this throws
			// AmbiguousMatchException when the type is first used.
			GetMethodInfo = typeof( IPropertyValueProvider ).GetMethod( "GetPropertyValue" );
			SetMethodInfo = typeof( IPropertyValueProvider ).GetMethod( "SetPropertyValue" );
			// The same shared array is returned from every GetAccessors call, so a caller that
			// writes into it changes the result for all properties.
			Accessors = new MethodInfo[2] { GetMethodInfo, SetMethodInfo };
		}

		#endregion

		#region private variables

		private IPropertyValueProvider	valueProvider;

		#endregion

		#region public constructors

		/// <summary>
		/// Constructs an instance of <see cref="ProvidedPropertyInfo">ProvidedPropertyInfo</see>
		/// with defined <paramref name="valueProvider">value provider</paramref> implementing
		/// <see cref="IPropertyValueProvider">interface</see>, <paramref name="declaringType">declaring type</paramref>,
		/// <paramref name="propertyType">property's type</paramref>, <paramref name="name">a name</paramref>
		/// and a list of property's <paramref name="attributes">attributes</paramref>.
		/// </summary>
		/// 
		/// <param name="valueProvider">An object that provides property values. Cannot be <b>null</b> and
		/// cannot be both for reading and writing at the same time.</param>
		/// <param name="declaringType">A declaring type for property. Cannot be <b>null</b>.</param>
		/// <param name="propertyType">A type for property. Cannot be <b>null</b>.</param>
		/// <param name="name">A name for property, Cannot be <b>null</b> or its length should be not 0.</param>
		/// <param name="attributes">Attributes for property.</param>
		/// 
		public ProvidedPropertyInfo( IPropertyValueProvider valueProvider, Type declaringType, Type propertyType, string name, Attribute[] attributes ) :
			base( declaringType, propertyType, name, attributes )
		{
			if( valueProvider == null )
			{
				throw new ArgumentNullException( "valueProvider" );
			}
			// The provider is asked about this property before valueProvider is assigned, so a
			// provider that registers the info must answer for it before storing it (as
			// ProvidedProperties.AddProperty does). If it can neither read nor write, the property
			// is rejected.
			if( !valueProvider.CanReadProperty( this ) && !valueProvider.CanWriteProperty( this ) )
			{
				throw new ArgumentException( "property cannot be both not writable and not readable", "valueProvider" );
			}

			this.valueProvider = valueProvider;
		}

		/// <summary>
		/// Constructs an instance of <see cref="ProvidedPropertyInfo">ProvidedPropertyInfo</see>
		/// with defined <paramref name="valueProvider">value provider</paramref> implementing
		/// <see cref="IPropertyValueProvider">interface</see>, <paramref name="declaringType">declaring type</paramref>,
		/// <paramref name="propertyType">property's type</paramref>, <paramref name="name">a name</paramref>
		/// and with property attributes list equal to null.
		/// </summary>
		/// 
		/// <param name="valueProvider">An object that provides property values. Cannot be <b>null</b> and
		/// cannot be both for reading and writing at the same time.</param>
		/// <param name="declaringType">A declaring type for property. Cannot be <b>null</b>.</param>
		/// <param name="propertyType">A type for property. Cannot be <b>null</b>.</param>
		/// <param name="name">A name for property, Cannot be <b>null</b> or its length should be not 0.</param>
		/// 
		public ProvidedPropertyInfo( IPropertyValueProvider valueProvider, Type declaringType, Type propertyType, string name ) :
			this( valueProvider, declaringType, propertyType, name, null ) { }

		#endregion

		#region Overrides

		/// <summary>
		/// Gets a value whether the property can be read.
		/// Calls <see cref="IPropertyValueProvider.CanReadProperty(PropertyInfo)">IPropertyValueProvider.CanReadProperty</see>
		/// method.
		/// </summary>
		/// 
		/// <value>
		/// <b>True</b> if the property can be read; otherwise, <b>False</b> if not readable.
		/// </value>
		/// 
		public override bool CanRead
		{
			// Not cached. Every call goes back to the provider, so the answer can change after
			// construction.
			get { return valueProvider.CanReadProperty( this ); }
		}
		/// <summary>
		/// Gets a value whether the property can be written.
		/// Calls <see cref="IPropertyValueProvider.CanWriteProperty(PropertyInfo)">IPropertyValueProvider.CanWriteProperty</see>
		/// method.
		/// </summary>
		/// 
		/// <value>
		/// <b>True</b> if the property can be written; otherwise, <b>False</b> if not writable.
		/// </value>
		/// 
		public override bool CanWrite
		{
			get { return valueProvider.CanWriteProperty( this ); }
		}

		/// <summary>
		/// Gets a <see cref="MethodInfo">method's info</see> for it's accessor (Get or Set).
		/// </summary>
		/// 
		/// <param name="nonPublic">Whether to return non-public methods or not.</param>
		///
		/// <returns>
		/// A <see cref="MethodInfo">method's info</see> implementing <paramref name="nonPublic">whether to return non-public methods or not</paramref>
		/// and that represents the property's accessor (Get or Set).
		/// </returns>
		/// 
		public override MethodInfo GetGetMethod( bool nonPublic )
		{
			// The interface method is always returned, whatever nonPublic is and whether or not
			// CanRead is true. Invoking it directly needs the provider as the target, not the
			// object that owns the property.
			return GetMethodInfo;
		}
		/// <summary>
		/// Gets a <see cref="MethodInfo">method's info</see> for it's accessor (Get or Set).
		/// </summary>
		/// 
		/// <param name="nonPublic">Whether to return non-public methods or not.</param>
		///
		/// <returns>
		/// A <see cref="MethodInfo">method's info</see> implementing <paramref name="nonPublic">whether to return non-public methods or not</paramref>
		/// and that represents the property's accessor (Get or Set).
		/// </returns>
		/// 
		public override MethodInfo GetSetMethod( bool nonPublic )
		{
			// As with the getter, the interface method is returned even when CanWrite is false.
			return SetMethodInfo;
		}
		/// <summary>
		/// Gets an array of <see cref="MethodInfo">method's info</see> for property's accessors (Get and Set).
		/// </summary>
		/// 
		/// <param name="nonPublic">Whether to return non-public methods or not.</param>
		/// <returns>An array of <see cref="MethodInfo">method's info</see>.</returns>
		/// 
		public override MethodInfo[] GetAccessors( bool nonPublic )
		{
			return Accessors;
		}

		/// <summary>
		/// Gets an of <see cref="ParameterInfo">parameter's infos</see> for property.
		/// Calls <see cref="IPropertyValueProvider.GetIndexParameters(PropertyInfo)">IPropertyValueProvider.GetIndexParameters</see>
		/// method.
		/// </summary>
		/// 
		/// <returns>An of <see cref="ParameterInfo">parameter's infos</see>.</returns>
		/// 
		public override ParameterInfo[] GetIndexParameters( )
		{
			return valueProvider.GetIndexParameters( this );
		}

		/// <summary>
		/// Requires a non-null obj whose type is DeclaringType or derives from it. Providers may
		/// add stricter checks, such as requiring one specific instance.
		/// </summary>
		protected virtual void ValidateObj( object obj )
		{
			if( obj == null )
			{
				throw new ArgumentNullException( "obj" );
			}
			// Example: if DeclaringType is Control, a Button passes this check but a string throws
			// ArgumentException.
			if( !DeclaringType.IsAssignableFrom( obj.GetType( ) ) )
			{
				throw new ArgumentException( string.Format( "reflected object should be of {0} type.", DeclaringType ), "obj" );
			}
		}

		/// <summary>
		/// Gets a value of a property related to an <paramref name="obj">object</paramref>.
		/// Calls <see cref="IPropertyValueProvider.GetPropertyValue(PropertyInfo,object,object[],CultureInfo)">IPropertyValueProvider.GetPropertyValue</see>
		/// method.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to get. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// 
		public override object GetValue( object obj, object[] index )
		{
			ValidateObj( obj );
			// This overload has no culture parameter, so the current thread culture is passed to
			// the provider.
			return valueProvider.GetPropertyValue( this, obj, index, CultureInfo.CurrentCulture );
		}
		/// <summary>
		/// Gets a value of a property related to an <paramref name="obj">object</paramref>.
		/// Calls <see cref="IPropertyValueProvider.GetPropertyValue(PropertyInfo,object,object[],CultureInfo)">IPropertyValueProvider.GetPropertyValue</see>
		/// method.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to get. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// <param name="bindingFlags">A binding flags.</param>
		/// <param name="binder">A method's binder.</param>
		/// <param name="culture">A culture info for the operation.</param>
		/// 
		public override object GetValue( object obj, BindingFlags bindingFlags, Binder binder, object[] index, CultureInfo culture )
		{
			ValidateObj( obj );
			// bindingFlags and binder are not forwarded to the provider. Only index and culture
			// are.
			return valueProvider.GetPropertyValue( this, obj, index, culture );
		}
		/// <summary>
		/// Gets a value of a property related to an <paramref name="obj">object</paramref>.
		/// This method is shortcut for 
		/// <see cref="GetValue(object,object[])">GetValue( obj, null )</see>.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to get. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// 
		public virtual object GetValue( object obj )
		{
			// This validation runs a second time inside GetValue(obj, null). It is repeated here
			// so that an override of the two-argument overload still gets a validated obj.
			ValidateObj( obj );
			return GetValue( obj, null );
		}

		/// <summary>
		/// Sets a <paramref name="value">value</paramref> for property related to an <paramref name="obj">object</paramref>.
		/// Calls <see cref="IPropertyValueProvider.SetPropertyValue(PropertyInfo,object,object,object[],CultureInfo)">IPropertyValueProvider.SetPropertyValue</see>
		/// method.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to set. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// <param name="value">A value to assign to propetry.</param>
		/// 
		public override void SetValue( object obj, object value, object[] index )
		{
			ValidateObj( obj );
			// This overload passes the current thread culture. The value itself is passed on
			// unchanged, with no check against PropertyType.
			valueProvider.SetPropertyValue( this, obj, value, index, CultureInfo.CurrentCulture );
		}

		/// <summary>
		/// Sets a <paramref name="value">value</paramref> for property related to an <paramref name="obj">object</paramref>.
		/// Calls <see cref="IPropertyValueProvider.SetPropertyValue(PropertyInfo,object,object,object[],CultureInfo)">IPropertyValueProvider.SetPropertyValue</see>
		/// method.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to set. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// <param name="value">A value to assign to propetry.</param>
		/// <param name="bindingFlags">A binding flags.</param>
		/// <param name="binder">A method's binder.</param>
		/// <param name="culture">A culture info for the operation.</param>
		/// 
		public override void SetValue( object obj, object value, BindingFlags bindingFlags, Binder binder, object[] index, CultureInfo culture )
		{
			ValidateObj( obj );
			// bindingFlags and binder are ignored here, as they are in GetValue.
			valueProvider.SetPropertyValue( this, obj, value, index, culture );
		}
		/// <summary>
		/// Sets a <paramref name="value">value</paramref> for property related to an <paramref name="obj">object</paramref>.
		/// This method is shortcut for 
		/// <see cref="SetValue(object,object,object[])">SetValue( obj, value, null )</see>.
		/// </summary>
		/// 
		/// <param name="obj">An object which property value to set. Cannot be <b>null</b> and it's type
		/// should be accessible to <see cref="PropertyInfo.DeclaringType"/>.</param>
		/// <param name="value">A value to assign to propetry.</param>
		/// 
		public virtual void SetValue( object obj, object value )
		{
			ValidateObj( obj );
			SetValue( obj, value, null );
		}

		#endregion
	}
}
