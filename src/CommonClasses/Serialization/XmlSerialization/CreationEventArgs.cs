/*
 * Lets a Creating handler supply the instance for a type when no registered constructor was used;
 * Type and Info describe what is needed, and leaving Component null lets the default deserializer
 * create it.
 */
using System;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region CreationEventArgs
	public class CreationEventArgs:EventArgs
	{
		private Type type;

		private SerializationInfo info;

		private object component = null;

		public CreationEventArgs(Type type, SerializationInfo info)
		{
			this.type = type;
			this.info = info;
		}

		public Type Type
		{
			get{return type;}
		}

		public SerializationInfo Info
		{
			get{return info;}
		}

		public object Component
		{
			get{return component;}
			set{component = value;}
		}
	}

	public delegate void CreationEventHandler(object sender, CreationEventArgs e);
	#endregion CreationEventArgs
}
