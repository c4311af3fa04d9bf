using System;
using System.Reflection;
using System.Collections;
using System.Globalization;

namespace Special.DataServices
{
	/// <summary>
	/// Stores run-time properties for one owner object and answers reads and writes for the
	/// ProvidedPropertyInfo objects it creates. Values live here, not on the owner, and every value
	/// call must pass that same owner instance.
	/// </summary>
	public class ProvidedProperties : IPropertyValueProvider
	{
		#region private class Property

		/// <summary>
		/// One entry per added property: its description (which decides CanRead and CanWrite), the
		/// reflection info handed out, and the current value.
		/// </summary>
		private class Property
		{
			public PropertyDescription	description;
			public ProvidedPropertyInfo	info;
			public object				value;
		}

		#endregion

		#region private variables

		private object		propertiesOwner;
		private Type		declaringType;
		/// <summary>
		/// Keyed by the ProvidedPropertyInfo instance created in AddProperty. Lookups depend on
		/// that key's equality, so only the info objects returned by ToPropertyInfo will find an
		/// entry.
		/// </summary>
		private Hashtable	properties = new Hashtable( );
		/// <summary>
		/// The entry that AddProperty is adding, while its info is being constructed.
		/// </summary>
		private Property	addingProperty;

		#endregion

		#region public constructors

		/// <summary>
		/// Constructs an instance of <see cref="ProvidedProperties">ProvidedProperties</see> class with
		/// a given <paramref name="propertiesOwner"/> object.
		/// </summary>
		/// 
		/// <param name="propertiesOwner">An owner of added properties.</param>
		/// 
		public ProvidedProperties( object propertiesOwner )
		{
			if( propertiesOwner == null )
			{
				throw new ArgumentNullException( "propertiesOwner" );
			}

			this.propertiesOwner	= propertiesOwner;
			// The owner's run-time type becomes the DeclaringType of every added property, so
			// ValidateObj on those infos accepts only objects of that type or a derived type.
			this.declaringType		= propertiesOwner.GetType( );
		}

		#endregion

		#region public functions

		/// <summary>
		/// Adds a property with given <paramref name="description"/> and the value.
		/// </summary>
		/// 
		/// <param name="description">The description of the property to add.</param>
		/// <param name="value">The value of the property added.</param>
		/// 
		public void AddProperty( PropertyDescription description, object value )
		{
			if( description == null )
			{
				throw new ArgumentNullException( "description" );
			}

			Property property = new Property( );
			property.description	= description;
			property.value			= value;

			// The ProvidedPropertyInfo constructor calls back into CanReadProperty and
			// CanWriteProperty with the new info before this entry is stored, so GetProperty
			// answers for it from addingProperty until then.
			addingProperty = property;
			try
			{
				property.info = new ProvidedPropertyInfo( this, declaringType, description.Type, description.Name, description.Attributes );
			}
			finally
			{
				addingProperty = null;
			}

			// Hashtable.Add throws on a duplicate key. Because each call creates a new info key,
			// two properties with the same name are not rejected here.
			properties.Add( property.info, property );
		}

		/// <summary>
		/// Adds a property with given <paramref name="name"/>, <paramref name="type"/>,
		/// <paramref name="attributes"/> and with the specified value.
		/// </summary>
		/// 
		/// <param name="name">The value for <see cref="PropertyDescription.Name">Name</see> property.</param>
		/// <param name="type">The value for <see cref="PropertyDescription.Type">Type</see> property.</param>
		/// <param name="attributes">The value for <see cref="PropertyDescription.Attributes">Attribuetes</see> property.</param>
		/// <param name="value">The value of the property added.</param>
		/// 
		public void AddProperty( string name, Type type, Attribute[] attributes, object value )
		{
			AddProperty( new PropertyDescription( name, type, attributes ), value );
		}
		/// <summary>
		/// Adds a property with given <paramref name="name"/>, <paramref name="type"/>,
		/// and <paramref name="attributes"/>.
		/// </summary>
		/// 
		/// <param name="name">The value for <see cref="PropertyDescription.Name">Name</see> property.</param>
		/// <param name="type">The value for <see cref="PropertyDescription.Type">Type</see> property.</param>
		/// <param name="attributes">The value for <see cref="PropertyDescription.Attributes">Attribuetes</see> property.</param>
		/// 
		public void AddProperty( string name, Type type, Attribute[] attributes )
		{
			AddProperty( new PropertyDescription( name, type, attributes ), null );
		}

		/// <summary>
		/// Adds a property with given <paramref name="name"/> and <paramref name="type"/> with 
		/// added attributes list is null, and the default value.
		/// </summary>
		/// 
		/// <param name="name">The value for <see cref="PropertyDescription.Name">Name</see> property.</param>
		/// <param name="type">The value for <see cref="PropertyDescription.Type">Type</see> property.</param>
		/// 
		public void AddProperty( string name, Type type )
		{
			AddProperty( new PropertyDescription( name, type, null ), null );
		}

		/// <summary>
		/// Adds a property with given <paramref name="name"/>, <paramref name="type"/>, and added attributes list is null
		/// and the value.
		/// </summary>
		/// 
		/// <param name="name">The value for <see cref="PropertyDescription.Name">Name</see> property.</param>
		/// <param name="type">The value for <see cref="PropertyDescription.Type">Type</see> property.</param>
		/// <param name="value">The value of the property added.</param>
		/// 
		public void AddProperty( string name, Type type, object value )
		{
			AddProperty( new PropertyDescription( name, type, null ), value );
		}

		#endregion

		#region private functions

		private Property GetProperty( PropertyInfo propertyInfo )
		{
			if( propertyInfo == null )
			{
				throw new ArgumentNullException( "propertyInfo" );
			}

			Property property = properties[propertyInfo] as Property;

			if( property == null && addingProperty != null )
			{
				return addingProperty;
			}
			if( property == null )
			{
				// Thrown for any PropertyInfo this collection did not create, including ordinary
				// reflection properties of the owner type.
				throw new MissingMemberException( declaringType.FullName, propertyInfo.Name );
			}

			return property;
		}

		#endregion

		#region IPropertyValueProvider Members

		bool IPropertyValueProvider.CanReadProperty( PropertyInfo propertyInfo )
		{
			return GetProperty( propertyInfo ).description.CanRead;
		}

		bool IPropertyValueProvider.CanWriteProperty( PropertyInfo propertyInfo )
		{
			return GetProperty( propertyInfo ).description.CanWrite;
		}

		ParameterInfo[] IPropertyValueProvider.GetIndexParameters( PropertyInfo propertyInfo )
		{
			// Added properties are never indexed. The index argument of GetPropertyValue and
			// SetPropertyValue is ignored.
			return null;
		}

		object IPropertyValueProvider.GetPropertyValue( PropertyInfo propertyInfo, object instance, object[] index, CultureInfo culture )
		{
			// Reference comparison: the owner passed to the constructor is the only instance
			// accepted. Another object of the same type is rejected even though ValidateObj would
			// accept it.
			if( propertiesOwner != instance )
			{
				throw new ArgumentException( "given instance is not a property owner for given propertyInfo", "instance" );
			}

			return GetProperty( propertyInfo ).value;
		}

		void IPropertyValueProvider.SetPropertyValue( PropertyInfo propertyInfo, object instance, object value, object[] index, CultureInfo culture )
		{
			if( propertiesOwner != instance )
			{
				throw new ArgumentException( "given instance is not a property owner for given propertyInfo", "instance" );
			}

			GetProperty( propertyInfo ).value = value;
		}

		#endregion

		/// <summary>
		/// Converts the collection to <see cref="System.Array"/> of <see cref="PropertyInfo"/>.
		/// </summary>
		/// 
		/// <returns>The converted array of <see cref="PropertyInfo"/>.</returns>
		/// 
		public PropertyInfo[] ToPropertyInfo( )
		{
			// Array order follows Hashtable enumeration, not insertion order, and may change
			// between calls.
			PropertyInfo[] result = new PropertyInfo[properties.Count];
			int i = 0;

			foreach( DictionaryEntry entry in properties )
			{
				result[i++] = entry.Key as PropertyInfo;
			}

			return result;
		}
	}
}
