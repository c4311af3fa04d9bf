/*
 * Exception raised when an object graph cannot be remembered, for instance when two different
 * objects share one component id.
 */
using System;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	public class MemorizationException: Exception
	{
		protected const string DefaultMessage = "Exception while memorizing object.";

		public MemorizationException(string message, Exception innerException) : base(message, innerException)
		{
		}
		
		public MemorizationException(string message) : base(message)
		{
		}

		/// <summary>
		/// Deserialization constructor, the standard pattern that lets the exception be rebuilt
		/// from serialized data.
		/// </summary>
		protected MemorizationException(System.Runtime.Serialization.SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
