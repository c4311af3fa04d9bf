/*
 * An ArgumentException for an array argument that holds a null item. The constructors that take no
 * message pass the default message through CommonServices.Resources.GetString. The protected
 * constructor lets the exception be deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Special.CommonClasses
{
	public class ArgumentArrayNullItemException : ArgumentException
	{
		protected const string DefaultMessage = "Array cannot contain null items.";

		public ArgumentArrayNullItemException( string message, string paramName, Exception innerException ) : base( message, paramName, innerException ) { }
		public ArgumentArrayNullItemException( string message, string paramName ) : base( message, paramName ) { }
		public ArgumentArrayNullItemException( string paramName, Exception innerException ) :
			base( CommonServices.Resources.GetString(	DefaultMessage ),	paramName, innerException ) { }
		public ArgumentArrayNullItemException( string paramName ) :
			base( CommonServices.Resources.GetString(	DefaultMessage ),	paramName ) { }
		protected ArgumentArrayNullItemException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
	}
}
