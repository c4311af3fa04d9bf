/*
 * Implements IFormatter in two steps. An info collector turns an object graph into a
 * SerializationDataCollection, and a BinarySerializer writes that collection to the stream;
 * reading goes straight through a BinaryDeserializer. The serializer and deserializer are built on
 * the current SerializationHost and rebuilt whenever a different host is assigned. TypeProvider,
 * Context and SurrogateSelector are forwarded to that host rather than stored here. The collector
 * and populator are created lazily on the host in place when they are first read. The nested types
 * carry object ids, array shapes, and the record and object kinds used in the stream.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Special.CommonClasses;


namespace Special.CommonClasses.Serialization
{
	public class BinaryFormatter : IFormatter, ISerializationProvider
	{
		/// <summary>
		/// Only this constructor leaves defaultSerializationType at the enum's default value; the
		/// others set it before assigning a host, so a host later created by the getter uses it.
		/// </summary>
		public BinaryFormatter(SerializationHost serializationHost)
		{
			this.SerializationHost = serializationHost;
		}
		public BinaryFormatter(ITypeProvider typeProvider, ComponentSerializationType defaultSerializationType)
		{
			this.defaultSerializationType = defaultSerializationType;
			this.SerializationHost = new SerializationHost(defaultSerializationType);
			this.SerializationHost.TypeProvider = typeProvider;
		}
		public BinaryFormatter(ITypeProvider typeProvider): this(typeProvider, ComponentSerializationType.ByFields)
		{
		}
		public BinaryFormatter(): this(null, ComponentSerializationType.ByFields)
		{
		}
		public bool ShowTraceForm
		{
			get
			{
				return showTraceForm;
			}
			set
			{
				showTraceForm = value;
			}
		}
		public ComponentSerializationType DefaultSerializationType
		{
			get
			{
				return defaultSerializationType;
			}
		}
		/// <summary>
		/// Both are rebuilt together on the host read through the property, so a null host is first
		/// replaced by a new default host. An override that skips this leaves them null and
		/// Serialize fails.
		/// </summary>
		protected virtual void OnSerializationHostChanged()
		{
			binarySerializer = new BinarySerializer(this.SerializationHost);
			binaryDeserializer = new BinaryDeserializer(this.SerializationHost);
		}

		public SerializationHost SerializationHost
		{
			get
			{
				// Reached only after null was assigned, and the host made here uses
				// defaultSerializationType.
				if(serializationHost == null)
				{
					serializationHost = new SerializationHost(defaultSerializationType);
				}
				return serializationHost;
			}
			set
			{
				// Assigning the same instance again does nothing, so the existing serializer and
				// deserializer are kept. Null, from the constructor too, builds them on a default host.
				if(serializationHost != value || binarySerializer == null)
				{
					serializationHost = value;
					OnSerializationHostChanged();
				}
			}
		}
		public ITypeProvider TypeProvider
		{
			get
			{
				return this.SerializationHost.TypeProvider;
			}
			set
			{
				this.SerializationHost.TypeProvider = value;
			}
		}
		public SerializationBinder Binder
		{
			get
			{
				return binder;
			}
			set
			{
				binder = value;
			}
		}
		public StreamingContext Context
		{
			get
			{
				return this.SerializationHost.Context;
			}
			set
			{
				this.SerializationHost.Context = value;
			}
		}
		public ISurrogateSelector SurrogateSelector
		{
			get
			{
				return this.SerializationHost.SurrogateSelector;
			}
			set
			{
				this.SerializationHost.SurrogateSelector = value;
			}
		}
		public SerializationInfoCollector InfoCollector
		{
			get
			{
				// Created on first read with the host current at that moment; assigning another
				// SerializationHost later does not reach an existing collector, and the populator
				// behaves the same way.
				if(infoCollector == null)
				{
					infoCollector = new SerializationInfoCollector(this.SerializationHost);
				}
				return infoCollector;
			}
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("InfoCollector");
				}
				infoCollector = value;
			}
		}
		public SerializationInfoPopulator InfoPopulator
		{
			get
			{
				if(infoPopulator == null)
				{
					infoPopulator = new SerializationInfoPopulator(this.SerializationHost);
				}
				return infoPopulator;
			}
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("infoPopulator");
				}
				infoPopulator = value;
			}
		}

		public void Serialize(Stream serializationStream, object graph, bool showTraceForm)
		{
			// The whole graph is collected before any byte is written, so a failure while
			// collecting leaves the stream untouched.
			SerializationDataCollection dataCollection = InfoCollector.CollectObjectData(graph);
			binarySerializer.Serialize(serializationStream, dataCollection);
		}
		public void Serialize(Stream serializationStream, object graph)
		{
			Serialize(serializationStream, graph, showTraceForm);
		}
		public object Deserialize(Stream serializationStream, bool showTraceForm)
		{
			return binaryDeserializer.Deserialize(serializationStream);
		}
		public object Deserialize(Stream serializationStream)
		{
			return Deserialize(serializationStream, showTraceForm);
		}
		public const string delegateMemberName_Target = "target";
		public const string delegateMemberName_Method = "method";
		public const string typeMemberName_Name = "name";

		private bool showTraceForm;
		private ComponentSerializationType defaultSerializationType;
		
		private BinarySerializer binarySerializer;
		private BinaryDeserializer binaryDeserializer;
		private SerializationHost serializationHost;
		private SerializationBinder binder;
		private SerializationInfoCollector infoCollector;
		private SerializationInfoPopulator infoPopulator;


		public class ObjectReference
		{
			public ObjectReference(int id)
			{
				this.id = id;
			}
			public int Id
			{
				get
				{
					return id;
				}
			}
			private int id;

		}
		public class ArrayInfo
		{
			public ArrayInfo(Type elementType, Array objectReferences, int[] lengths)
			{
				this.elementType = elementType;
				this.objectReferences = objectReferences;
				this.lengths = lengths;
			}
			public Type ElementType
			{
				get
				{
					return elementType;
				}
			}
			public Array ObjectReferences
			{
				get
				{
					return objectReferences;
				}
			}
			public int[] Lengths
			{
				get
				{
					return lengths;
				}
			}
			private Type elementType;
			private Array objectReferences;
			private int[] lengths;
		}
		/// <summary>
		/// Written as one byte after a record's ids to tell how the body follows: a single
		/// primitive value, member values in type-table order, or an array.
		/// </summary>
		public enum ObjectType
		{
			Primitive,
			Single,
			Array
		}
		/// <summary>
		/// Written as an int at the start of each record; EndOfStream follows the last object.
		/// </summary>
		public enum RecordType
		{
			Object,
			TypeDescription,
			EndOfStream
		}
	}
}
