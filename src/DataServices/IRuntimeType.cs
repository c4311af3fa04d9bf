using System;
using System.Reflection;

namespace Special.DataServices
{
	/// <summary>
	/// Describes the members of one instance, which may differ from those of its compiled class.
	/// </summary>
	public interface IRuntimeType
	{
		MemberInfo GetMember( object instance, string memberName );
		FieldInfo GetField( object instance, string fieldName );
		FieldInfo[] GetFields( object instance );
		PropertyInfo GetProperty( object instance, string propertyName );
		PropertyInfo[] GetProperties( object instance );
		EventInfo GetEvent( object instance, string eventName );
		EventInfo[] GetEvents( object instance );
		Attribute GetAttribute( object instance, Type attributeType, bool inherit );
		Attribute[] GetAttributes( object instance, Type attributeType, bool inherit );
		Attribute[] GetAttributes( object instance, bool inherit );
	}
}
