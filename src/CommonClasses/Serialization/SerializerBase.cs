/*
 * Base for serializers bound to one SerializationHost, which supplies the type provider and
 * surrogate selector. The object overload checks its arguments, collects the graph into a
 * SerializationDataCollection with a collector on that host, and passes it to the abstract
 * overload that subclasses implement.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	public abstract class SerializerBase:ISerializer
	{
		protected SerializerBase(SerializationHost serializationHost)
		{
			if(serializationHost == null)
			{
				throw new ArgumentNullException("serializationHost");
			}
			this.serializationHost = serializationHost;
		}
		/// <summary>
		/// Gives the serializer a new SerializationHost of its own.
		/// </summary>
		protected SerializerBase(): this(new SerializationHost())
		{
		}

		public SerializationHost SerializationHost
		{
			get
			{
				return serializationHost;
			}
		}
		protected ITypeProvider TypeProvider
		{
			get
			{
				return serializationHost.TypeProvider;
			}
		}
		protected ISurrogateSelector SurrogateSelector
		{
			get
			{
				return serializationHost.SurrogateSelector;
			}
		}
		public void Serialize(Stream serializationStream, object root)
		{
			if(serializationStream == null)
			{
				throw new ArgumentNullException("serializationStream");
			}
			if(root == null)
			{
				throw new ArgumentNullException("root");
			}
			// A new collector is made for each call, so no collected state carries over between
			// serializations.
			SerializationInfoCollector infoCollector = new SerializationInfoCollector(serializationHost);
			Serialize(serializationStream, infoCollector.CollectObjectData(root));
		}

		public abstract void Serialize(Stream serializationStream, SerializationDataCollection dataCollection);

		private SerializationHost serializationHost;
	}
}
