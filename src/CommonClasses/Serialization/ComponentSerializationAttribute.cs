/*
 * Marks a class with the ComponentSerializationType to use for it, and only classes can carry it;
 * SerializeByFields is a shared ready-made instance for the ByFields choice.
 */
using System;

namespace Special.CommonClasses.Serialization
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentSerializationAttribute: Attribute
	{
		public static readonly ComponentSerializationAttribute SerializeByFields =
			new ComponentSerializationAttribute(ComponentSerializationType.ByFields);
		public ComponentSerializationAttribute(ComponentSerializationType serializationType)
		{
			this.serializationType = serializationType;
		}
		public ComponentSerializationType SerializationType
		{
			get
			{
				return serializationType;
			}
		}
		private ComponentSerializationType serializationType;
	}
}
