using System;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Provides information about instance to resolve
	/// </summary>
	public class InstanceResolveEventArgs
	{
		private Type type;
		/// <summary>
		/// Instance stays null unless a subscriber sets it. SerializationHost.ResolveInstance
		/// returns it as is.
		/// </summary>
		private object instance;
		/// <summary>
		/// This is the library's own SerializationInfo wrapper.
		/// </summary>
		private SerializationInfo serializationInfo;

		/// <summary>
		/// Creates a new instance of the InstanceResolveEventArgs class
		/// </summary>
		/// <param name="type">The type of instance to resolve</param>
		public InstanceResolveEventArgs(Type type, SerializationInfo serializationInfo)
		{
			this.type = type;
			this.serializationInfo = serializationInfo;
		}

		/// <summary>
		/// Gets the resolving type
		/// </summary>
		public Type Type 
		{
			get {return type;}
		}

		/// <summary>
		/// Gets or sets a resolved instance
		/// </summary>
		public object Instance
		{
			get {return instance;}
			set {instance = value;}
		}

		public SerializationInfo SerializationInfo
		{
			get { return serializationInfo;}
		}
	}

	/// <summary>
	/// Represents the method that resolves an instance the deserializer cannot create itself
	/// </summary>
	public delegate void InstanceResolveEventHandler(object sender, InstanceResolveEventArgs e);
}
