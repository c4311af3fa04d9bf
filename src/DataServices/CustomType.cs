using System;
using System.Reflection;
using System.Collections;
using System.Text.RegularExpressions;
using Special.CommonClasses;

namespace Special.DataServices
{
	/// <summary>
	/// A Type made at run time. Subclasses supply fields, properties and methods. Member arrays are
	/// built once and cached on first request.
	/// </summary>
	public abstract class CustomType : Type
	{
		#region static variables

		/// <summary>
		/// Static variable containing regular expression object for validating type names.
		/// </summary>
		private static Regex typeNameRegex = new Regex( @"^[\p{Ll}\p{Lu}\p{Lt}\p{Lo}][\p{Ll}\p{Lu}\p{Lt}\p{Lo}\p{Nd}\p{Pc}]*" +
			@"(\.[\p{Ll}\p{Lu}\p{Lt}\p{Lo}][\p{Ll}\p{Lu}\p{Lt}\p{Lo}\p{Nd}\p{Pc}]*)*$" );		


		#endregion

		#region private variables
		
		private string			namespaceName;
		private string			typeName;
		private Version			version;
		private CustomType		baseType;

		/// <summary>
		/// Cached on the first GetMembers call that asks for public instance members, and cleared
		/// by the Refresh methods.
		/// </summary>
		private MemberInfo[]	allMembers;
		private FieldInfo[]		privateFields;
		private PropertyInfo[]	publicProperties;
		private MethodInfo[]	publicMethods;
		private EventInfo[]		publicEvents;

		/// <summary>
		/// Per-name lookup caches, cleared by the Refresh methods.
		/// </summary>
		private Hashtable fieldsLookup		= new Hashtable( );
		private Hashtable propertiesLookup	= new Hashtable( );
		private Hashtable eventsLookup		= new Hashtable( );

		#endregion

		#region abstract functions

		protected abstract FieldInfo[] CreatePrivateFields( );
		protected abstract PropertyInfo[] CreatePublicProperties( );
		protected abstract MethodInfo[] CreatePublicMethods( );

		#endregion

		#region protected constructors

		protected CustomType( string typeName, Version version, CustomType baseType )
		{
			if( StringOperations.IsEmpty( typeName ) )
			{
				throw new ArgumentEmptyStringException( "typeName" );
			}

			ValidateTypeName( typeName, true );

			// Splits at the last dot. Example: "A.B.Cd" gives namespace "A.B" and name "Cd". A
			// name without a dot gets an empty namespace.
			int index = typeName.LastIndexOf( "." );

			if( index == -1 )
			{
				this.namespaceName	= string.Empty;
				this.typeName		= typeName;
			}
			else
			{
				this.namespaceName	= typeName.Substring( 0, index );
				this.typeName		= typeName.Substring( index + 1, typeName.Length - index - 1 );
			}
			if( version == null )
			{
				// A missing version is stored as 0.0.
				this.version = new Version( );
			}
			else
			{
				this.version = version;
			}
			this.baseType   = baseType;
		}

		#endregion

		#region public functions

		public static bool ValidateTypeName( string typeName, bool throwException )
		{
			if( StringOperations.IsEmpty( typeName ) )
			{
				if( throwException )
				{
					throw new ArgumentEmptyStringException( "typeName" );
				}
				return false;
			}

			if( typeNameRegex.Match( typeName ).Success )
			{
				return true;
			}

			if( throwException )
			{
				throw new ArgumentException( "The value is not a correct type name.", "typeName" );
			}
			return false;
		}

		#endregion

		#region Type overrides

		/// <summary>
		/// Gets an assembly that is associated with type.
		/// </summary>
		/// 
		/// <value>
		/// Returns <see cref="Assembly"/> which contains the current type.
		/// </value>
		/// 
		public override Assembly Assembly
		{
			// The assembly of the concrete CustomType subclass is reported, since the described
			// type has no assembly of its own.
			get { return this.GetType( ).Assembly; }
		}
		/// <summary>
		/// Gets the type's assembly-qualified name, which includes the name of the 
		/// assembly from which type was loaded.
		/// </summary>
		/// 
		/// <value>
		/// Returns a string object containing current type's <see cref="FullName">full name</see>
		/// and its <see cref="Assembly">assembly</see>'s <see cref="Assembly.FullName">full name</see>.
		/// </value>
		/// 
		public override string AssemblyQualifiedName
		{
			get { return this.FullName + ", " + this.Assembly.FullName; }
		}

		/// <summary>
		/// Gets a namespace name in which current type is contained.
		/// </summary>
		/// 
		/// <value>
		/// Returns a string object containing namespace name.
		/// </value>
		/// 
		public override string Namespace
		{
			get { return this.namespaceName; }
		}

		/// <summary>
		/// Gets a name of current type.
		/// </summary>
		/// 
		public override string Name
		{
			get { return this.typeName; }
		}

		/// <summary>
		/// Gets a full name of the current type.
		/// </summary>
		/// 
		/// <value>
		/// Returns a string object containing type's namespace and name.
		/// </value>
		/// 
		public override string FullName
		{
			get { return ( this.namespaceName == null || this.namespaceName.Length == 0 ) ?
					this.typeName : this.namespaceName + '.' + typeName; }
		}

		/// <summary>
		/// Gets an object <see cref="Version">version</see> for the current type.
		/// </summary>
		/// 
		public Version Version
		{
			get { return this.version; }
		}

		/// <summary>
		/// Gets a <see cref="CustomType">custom type</see> that is a base type for current type.
		/// </summary>
		/// 
		public CustomType BaseCustomType
		{
			get { return this.baseType; }
		}

		/// <summary>
		/// Gets a <see cref="Type">type</see> that this type directly inherits.
		/// </summary>
		/// 
		/// <value>
		/// Returns a base type.
		/// </value>
		/// 
		public override Type BaseType { get { return baseType; } }

		/// <summary>
		/// Gets a <see cref="RuntimeTypeHandle">handle</see> for current type.
		/// </summary>
		/// 
		/// <value>
		/// Returns a handle.
		/// </value>
		/// 
		public override RuntimeTypeHandle TypeHandle
		{
			// A default handle that refers to no real runtime type. APIs that need a valid handle
			// cannot use it.
			get { return new RuntimeTypeHandle( ); }
		}

		/// <summary>
		/// Implements <see cref="IsArray"/> and is called when it is necessary to determine if the current
		/// type is an array.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsArrayImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implements <see cref="IsByRef"/> and is called when it is necessary to determine whether a type
		/// can be passed by reference.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsByRefImpl( )
		{
			// A described type is a class, not a by-reference form of another type.
			return false;
		}

		/// <summary>
		/// Implements <see cref="IsMarshalByRef"/> and is called when it is necessary to determine whether
		/// a common language runtime type is marshaled by reference.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsMarshalByRefImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implementst <see cref="IsCOMObject"/> and is called to determine whether this type is a COM object.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsCOMObjectImpl( )
		{
			return false;
		}		
		/// <summary>
		/// Implements <see cref="IsContextful"/> and is called to determine whether the class is contextful.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsContextfulImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implements <see cref="IsPointer"/> and is called when it is necessary to determine if the current
		/// type is an unmanaged pointer.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsPointerImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implements <see cref="IsPrimitive"/> and is called when it is necessary to determine if
		/// the current type is one of the primitive types.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsPrimitiveImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implements <see cref="IsValueType"/> and is called to determine whether the current type is represented by value.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool IsValueTypeImpl( )
		{
			return false;
		}
		/// <summary>
		/// Implements <see cref="HasElementType"/> and is called to determine whether the current is an array or a pointer.
		/// </summary>
		/// 
		/// <returns>This method return false always.</returns>
		/// 
		protected override bool HasElementTypeImpl( )
		{
			return false;
		}

		/// <summary>
		/// When overriden in a derived class, returns the <see cref="Type">Type</see> of the object encompassed or
		/// referred to by the current array, pointer or <b>ByRef</b>.
		/// </summary>
		/// 
		/// <returns>This method always returns null.</returns>
		/// 
		public override Type GetElementType( )
		{
			return null;
		}

		/// <summary>
		/// Returns a <see cref="TypeAttributes">set of flags</see> indicating their the type.
		/// </summary>
		/// 
		/// <returns>Returns constant with <b>Public | UnicodeClass</b> flags.</returns>
		///
		protected override TypeAttributes GetAttributeFlagsImpl( )
		{
			return TypeAttributes.Public | TypeAttributes.UnicodeClass;
		}

		/// <summary>
		/// Gets a <see cref="Module">module</see> containing <see cref="Assembly">assembly</see>.
		/// </summary>
		/// 
		public override Module Module
		{
			get { return this.GetType( ).Module; }
		}
		/// <summary>
		/// When overridden in a derived class, gets the underlying system type for the current Type.
		/// </summary>
		/// 
		/// <returns>Returns the runtime type of the current object.</returns>
		/// 
		public override Type UnderlyingSystemType
		{
			// The described type is its own system type, so two custom types are equal only when
			// they are the same object.
			get { return this; }
		}

		public override MemberInfo[] GetMembers( BindingFlags bindingAttr )
		{
			// As with each kind of member, only public instance members are given, and only that
			// result is cached.
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return new MemberInfo[0];
			}

			if( allMembers == null )
			{
				ArrayList array = new ArrayList( );

				array.AddRange( GetFields( bindingAttr ) );
				array.AddRange( GetProperties( bindingAttr ) );
				array.AddRange( GetEvents( bindingAttr ) );
				array.AddRange( GetMethods( bindingAttr ) );

				allMembers = array.ToArray( typeof( MemberInfo ) ) as MemberInfo[];
			}

			return allMembers;
		}

		public override object[] GetCustomAttributes( Type attributeType, bool inherit )
		{
			// An empty array: these types carry no attributes.
			return new Attribute[0];
		}
		public override object[] GetCustomAttributes( bool inherit )
		{
			return new Attribute[0];
		}
		public override bool IsDefined( Type attributeType, bool inherit )
		{
			return false;
		}

		protected virtual void RefreshPrivateFields( )
		{
			privateFields = CreatePrivateFields( );
			fieldsLookup.Clear( );
			allMembers = null;
		}
		public override FieldInfo[] GetFields( BindingFlags bindingAttr )
		{
			// Both Public and Instance must be among the requested flags, or the result is empty.
			// Extra flags such as NonPublic do not block results.
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return new FieldInfo[0];
			}

			if( privateFields == null )
			{
				privateFields = CreatePrivateFields( );
				// A null result from the subclass is normalised to an empty array, so a null array
				// is never returned and the factory method is not called again.
				if( privateFields == null )
				{
					privateFields = new FieldInfo[0];
				}
			}

			return privateFields;
		}
		public override FieldInfo GetField( string name, BindingFlags bindingAttr )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return null;
			}

			FieldInfo fInfo = fieldsLookup[name] as FieldInfo;
			if( fInfo != null )
			{
				return fInfo;
			}

			foreach( FieldInfo fieldInfo in GetFields( bindingAttr ) )
			{
				if( fieldInfo.Name == name )
				{
					// A name is cached only once it is found, so misses are scanned again each
					// time. Because the lookup is checked first, a name found before a refresh
					// keeps returning the old info.
					fieldsLookup.Add( name, fieldInfo );
					return fieldInfo;
				}
			}

			return null;
		}

		protected virtual void RefreshPublicProperties( )
		{
			publicProperties = CreatePublicProperties( );
			propertiesLookup.Clear( );
			allMembers = null;
		}
		public override PropertyInfo[] GetProperties( BindingFlags bindingAttr )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return new PropertyInfo[0];
			}

			if( publicProperties == null )
			{
				publicProperties = CreatePublicProperties( );
				if( publicProperties == null )
				{
					publicProperties = new PropertyInfo[0];
				}
			}

			return publicProperties;
		}
		protected override PropertyInfo GetPropertyImpl( string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return null;
			}

			PropertyInfo pInfo = propertiesLookup[name] as PropertyInfo;
			if( pInfo != null )
			{
				return pInfo;
			}

			foreach( PropertyInfo propertyInfo in GetProperties( bindingAttr ) )
			{
				if( propertyInfo.Name == name )
				{
					propertiesLookup.Add( name, propertyInfo );
					return propertyInfo;
				}
			}

			return null;
		}

		public override ConstructorInfo[] GetConstructors( BindingFlags bindingAttr )
		{
			// An empty array. These types have no constructors.
			return new ConstructorInfo[0];
		}
		protected override ConstructorInfo GetConstructorImpl( BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers )
		{
			return null;
		}		

		protected virtual void RefreshPublicMethods( )
		{
			publicMethods = CreatePublicMethods( );
			allMembers = null;
		}
		public override MethodInfo[] GetMethods( BindingFlags bindingAttr )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return new MethodInfo[0];
			}

			if( publicMethods == null )
			{
				publicMethods = CreatePublicMethods( );
				if( publicMethods == null )
				{
					publicMethods = new MethodInfo[0];
				}
			}

			return publicMethods;
		}
		protected override MethodInfo GetMethodImpl( string name, BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers )
		{
			// Single-method lookup always returns null, even though GetMethods can return methods.
			return null;
		}

		protected virtual EventInfo[] CreatePublicEvents( )
		{
			return new EventInfo[0];
		}
		/// <summary>
		/// Gets all the public events currently defined for the Type.
		/// </summary>
		/// 
		/// <param name="bindingAttr">A second argument.</param>
		/// 
		/// <returns>Returns an array of <see cref="EventInfo">event info</see> objects.</returns>
		/// 
		public override EventInfo[] GetEvents( BindingFlags bindingAttr )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return new EventInfo[0];
			}

			if( publicEvents == null )
			{
				publicEvents = CreatePublicEvents( );
				if( publicEvents == null )
				{
					publicEvents = new EventInfo[0];
				}
			}

			return publicEvents;
		}
		/// <summary>
		/// Returns a System.Reflection.EventInfo for the given event, looking up the hierarchy 
		/// if inherited attribute of bindingFlags is true.
		/// </summary>
		/// 
		/// <param name="name">An event's name.</param>
		/// <param name="bindingAttr">A second argument.</param>
		/// 
		/// <returns>An <b>EventInfo</b> object representing the event declared or inherited by type with the specified name.
		/// If no match is found, null is returned.</returns>
		/// 
		/// <remarks>
		/// This function can function can only return event declared in this class. 
		/// To search up the hierarchy, <b>GetEvents</b> should be used.
		/// </remarks>
		/// 
		public override EventInfo GetEvent( string name, BindingFlags bindingAttr )
		{
			if( ( bindingAttr | BindingFlags.Public | BindingFlags.Instance ) != bindingAttr )
			{
				return null;
			}

			EventInfo	evInfo = eventsLookup[name] as EventInfo;

			if( evInfo != null )
			{
				return evInfo;
			}

			foreach( EventInfo eventInfo in GetEvents( bindingAttr ) )
			{
				if( eventInfo.Name == name )
				{
					eventsLookup.Add( name, eventInfo );
					return eventInfo;
				}
			}

			return null;
		}

		public override Type[] GetNestedTypes( BindingFlags bindingAttr )
		{
			// An empty array. These types have no nested types.
			return new Type[0] { };
		}
		public override Type GetNestedType( string name, BindingFlags bindingAttr )
		{
			return null;
		}

		public override Type[] GetInterfaces( )
		{
			// An empty array, so ServiceCollection interface matching never finds anything for a
			// CustomType.
			return new Type[0] { };
		}
		public override Type GetInterface( string name, bool ignoreCase )
		{
			return null;
		}

		public override InterfaceMapping GetInterfaceMap( Type interfaceType )
		{
			return base.GetInterfaceMap ( interfaceType );
		}

		#endregion
	}
}
