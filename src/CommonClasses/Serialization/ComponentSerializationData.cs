/*
 * Pairs one component with the SerializationInfo holding its member values and a ShouldSerialize
 * flag, which stays true unless cleared; BinarySerializer writes only items with the flag set. A
 * null component throws, and a null info is replaced by an empty SerializationInfo for the
 * component's type.
 */
using System;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	public class ComponentSerializationData
	{
		public ComponentSerializationData(object component, SerializationInfo info)
		{
			if(component == null)
			{
				throw new ArgumentNullException("component");
			}
			this.component = component;
			if(info == null)
			{
				this.info = new SerializationInfo(component.GetType(), new FormatterConverter());
			}
			else
			{
				this.info = info;
			}
		}
		public ComponentSerializationData(object component): this(component, null)
		{
		}
		public object Component
		{
			get
			{
				return component;
			}
		}
		public SerializationInfo SerializationInfo
		{
			get
			{
				return info;
			}
		}
		public bool ShouldSerialize
		{
			get
			{
				return shouldSerialize;
			}
			set
			{
				shouldSerialize = value;
			}
		}
		public override string ToString()
		{
			return string.Format("Data of {0}", component);
		}

		private object component;
		private SerializationInfo info;
		private bool shouldSerialize = true;
	}
}
