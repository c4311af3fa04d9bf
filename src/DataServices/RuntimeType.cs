using System;
using System.Collections;
using System.Reflection;
using Special.CommonClasses;

namespace Special.DataServices
{
	/// <summary>
	/// Base class for per-instance reflection. Every lookup is built on the member list GetMembers
	/// returns for the given instance.
	/// </summary>
	public abstract class RuntimeType : IRuntimeType
	{
		#region abstract functions

		/// <summary>
		/// Gets an array of <see cref="MemberInfo">members</see> for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		///
		/// <returns>Found members or empty array elsewhere.</returns>
		/// 
		public abstract MemberInfo[] GetMembers( object instance );

		#endregion

		#region public constructors

		public RuntimeType( ) { }

		#endregion

		#region IRuntimeType Members

		/// <summary>
		/// Gets a <see cref="MemberInfo">member</see> with given <paramref name="memberName">a name</paramref>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="memberName">A member's name.</param>
		/// 
		/// <returns>Returns found <see cref="MemberInfo">member</see> or <b>null</b> if nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentEmptyStringException">
		/// <paramref name="memberName">Member's name</paramref> is empty.
		/// </exception>
		/// 
		public virtual MemberInfo GetMember( object instance, string memberName )
		{
			if( StringOperations.IsEmpty( memberName ) )
			{
				throw new ArgumentEmptyStringException( "memberName" );
			}

			// Linear scan with a case-sensitive, ordinal name match. The first member with that
			// name wins, so when names are duplicated the order GetMembers returns them in
			// matters.
			foreach( MemberInfo info in GetMembers( instance ) )
			{
				if( info.Name == memberName )
				{
					return info;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets a <see cref="FieldInfo">field info</see> with given <paramref name="fieldName">name</paramref>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="fieldName">A field's name.</param>
		/// 
		/// <returns>Returns found <see cref="FieldInfo">field info</see> or <b>null</b> if nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentEmptyStringException">
		/// <paramref name="fieldName">Field's name</paramref> is empty.
		/// </exception>
		/// 
		public virtual FieldInfo GetField( object instance, string fieldName )
		{
			if( StringOperations.IsEmpty( fieldName ) )
			{
				throw new ArgumentEmptyStringException( "fieldName" );
			}

			// If the first member with this name is not a field, the result is null even when a
			// field with the same name comes later in the list.
			return GetMember( instance, fieldName ) as FieldInfo;
		}
		/// <summary>
		/// Gets a <see cref="System.Array">array</see> of <see cref="FieldInfo">field infos</see>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// 
		/// <returns>Returns found <see cref="FieldInfo">field infos</see> or empty array if
		/// nothing was founded.</returns>
		/// 
		public virtual FieldInfo[] GetFields( object instance )
		{
			ArrayList list = new ArrayList( );

			foreach( MemberInfo info in GetMembers( instance ) )
			{
				if( info is FieldInfo )
				{
					list.Add( info );
				}
			}

			// The typed ToArray gives a real FieldInfo[]. The as cast cannot fail, and an empty
			// match gives an empty array.
			return list.ToArray( typeof( FieldInfo ) ) as FieldInfo[];
		}

		/// <summary>
		/// Gets a <see cref="PropertyInfo">property info</see> with given <paramref name="propertyName">name</paramref>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="propertyName">A property's name.</param>
		/// 
		/// <returns>Returns found <see cref="PropertyInfo">property info</see> or <b>null</b> if nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentEmptyStringException">
		/// <paramref name="propertyName">Property's name</paramref> is empty.
		/// </exception>
		/// 
		public virtual PropertyInfo GetProperty( object instance, string propertyName )
		{
			if( StringOperations.IsEmpty( propertyName ) )
			{
				throw new ArgumentEmptyStringException( "propertyName" );
			}

			// As in GetField, only the first member with the name is considered. If it is not a
			// property, null is returned.
			return GetMember( instance, propertyName ) as PropertyInfo;
		}
		/// <summary>
		/// Gets a <see cref="System.Array">array</see> of <see cref="PropertyInfo">property info</see>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// 
		/// <returns>Returns found <see cref="PropertyInfo">property infos</see> or empty array if
		/// nothing was founded.</returns>
		/// 
		public virtual PropertyInfo[] GetProperties( object instance )
		{
			ArrayList list = new ArrayList( );

			foreach( MemberInfo info in GetMembers( instance ) )
			{
				if( info is PropertyInfo )
				{
					list.Add( info );
				}
			}

			return list.ToArray( typeof( PropertyInfo ) ) as PropertyInfo[];
		}

		/// <summary>
		/// Gets a <see cref="EventInfo">event info</see> with given <paramref name="eventName">name</paramref>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="eventName">A event's name.</param>
		/// 
		/// <returns>Returns found <see cref="EventInfo">event info</see> or <b>null</b> if nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentEmptyStringException">
		/// <paramref name="eventName">Event's name</paramref> is empty.
		/// </exception>
		/// 
		public virtual EventInfo GetEvent( object instance, string eventName )
		{
			if( StringOperations.IsEmpty( eventName ) )
			{
				throw new ArgumentEmptyStringException( "eventName" );
			}

			// Same rule for events: the first member with the name must be an event, or null is
			// returned.
			return GetMember( instance, eventName ) as EventInfo;
		}
		/// <summary>
		/// Gets a <see cref="System.Array">array</see> of <see cref="EventInfo">event info</see>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// 
		/// <returns>Returns found <see cref="EventInfo">event infos</see> or empty array if
		/// nothing was founded.</returns>
		/// 
		public virtual EventInfo[] GetEvents( object instance )
		{
			ArrayList list = new ArrayList( );

			foreach( MemberInfo info in GetMembers( instance ) )
			{
				if( info is EventInfo )
				{
					list.Add( info );
				}
			}

			return list.ToArray( typeof( EventInfo ) ) as EventInfo[];
		}

		/// <summary>
		/// Gets a <see cref="Attribute">attribute</see> with given <paramref name="attributeType">type</paramref>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="attributeType">A type of the attribute to get.</param>
		/// <param name="inherit">Whether to search attribute in inherited members or not.</param>
		/// 
		/// <returns>Returns found <see cref="Attribute">attribute</see> or <b>null</b> if nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="attributeType">Attribute's type</paramref> is <b>null</b>.
		/// </exception>
		/// 
		public virtual Attribute GetAttribute( object instance, Type attributeType, bool inherit )
		{
			if( attributeType == null )
			{
				throw new ArgumentNullException( "attributeType" );
			}

			foreach( Attribute attribute in GetAttributes( instance, inherit ) )
			{
				// Matches subclasses of attributeType as well, and returns the first one in the
				// order GetAttributes produces.
				if( attributeType.IsAssignableFrom( attribute.GetType( ) ) )
				{
					return attribute;
				}
			}

			return null;
		}
		/// <summary>
		/// Gets a <see cref="System.Array">array</see> of <see cref="Attribute">attributes</see>
		/// with given <paramref name="attributeType">type</paramref> for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="attributeType">A type of the attribute to get.</param>
		/// <param name="inherit">Whether to search attributes in inherited members or not.</param>
		/// 
		/// <returns>Returns array of <see cref="Attribute">attribute</see> or empty array if
		/// nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="attributeType">Attribute's type</paramref> is <b>null</b>.
		/// </exception>
		/// 
		public virtual Attribute[] GetAttributes( object instance, Type attributeType, bool inherit )
		{
			if( attributeType == null )
			{
				throw new ArgumentNullException( "attributeType" );
			}

			ArrayList list = new ArrayList( );

			foreach( Attribute attribute in GetAttributes( instance, inherit ) )
			{
				if( attributeType.IsAssignableFrom( attribute.GetType( ) ) )
				{
					list.Add( attribute );
				}
			}

			return list.ToArray( typeof( Attribute ) ) as Attribute[];
		}
		/// <summary>
		/// Gets a <see cref="System.Array">array</see> of <see cref="Attribute">attributes</see>
		/// for given <paramref name="instance">object</paramref>.
		/// </summary>
		/// 
		/// <param name="instance">An object.</param>
		/// <param name="inherit">Whether to search attributes in inherited members or not.</param>
		/// 
		/// <returns>Returns found <see cref="Attribute">attributes</see> or empty array if
		/// nothing founded.</returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="instance">An object</paramref> is <b>null</b>.
		/// </exception>
		/// 
		public virtual Attribute[] GetAttributes( object instance, bool inherit )
		{
			if( instance == null )
			{
				throw new ArgumentNullException( "instance" );
			}

			// Attributes come from the instance's compiled CLR type, not from the members
			// GetMembers describes. A subclass must override this to add run-time attributes.
			return Attribute.GetCustomAttributes( instance.GetType( ), inherit );
		}

		#endregion
	}
}
