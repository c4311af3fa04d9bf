/*
 * Rebuilds objects from ComponentInfo records. ConvertToSerializationData turns each top-level
 * record into ComponentSerializationData through GetComponentData, which first builds the records
 * it references, creates the component, and caches the result by record and by ID;
 * PopulateComponents then hands the data to the SerializationInfoPopulator. References that close
 * a cycle wait in pendingReferences until their target exists, and read-only properties get the
 * container's own instance in place of a separately built one. The caches are created once per
 * populator and are not cleared between calls.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Reflection;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ObjectGraphInfoPopulator
	public class ObjectGraphInfoPopulator
	{
		protected ObjectGraphInfo objectGraphInfo;

		protected SerializationHost serializationHost;

		protected SerializationInfoPopulator serializationInfoPopulator;

		protected BinaryDeserializer deserializer;

		protected CreationInfoService creationInfoService = new CreationInfoService();

		/// <summary>
		/// Record to built data; a hit means the record is already built, so several references to
		/// one record resolve to one instance.
		/// </summary>
		protected Hashtable componentInfoToSerializationData = new Hashtable();

		/// <summary>
		/// ID to built data, used to find referenced records that are already built.
		/// </summary>
		protected Hashtable idToCreatedComponent = new Hashtable();

		/// <summary>
		/// Built data to the data that replaces it in the final collection, recorded for read-only
		/// properties whose value comes from the container.
		/// </summary>
		protected Hashtable dataToReplacingData = new Hashtable();

		/// <summary>
		/// Records being built, each with the (info, name) pairs that refer back to it and wait
		/// for its component.
		/// </summary>
		protected Hashtable pendingReferences = new Hashtable();

		/// <summary>
		/// By default, data is collected by properties; the populator and the deserializer share
		/// one host.
		/// </summary>
		public ObjectGraphInfoPopulator():this(new SerializationHost(ComponentSerializationType.ByProperties))
		{
		}

		public ObjectGraphInfoPopulator(SerializationHost serializationHost):
			this(new AdvancedInfoPopulator(serializationHost))
		{
		}

		public ObjectGraphInfoPopulator(SerializationInfoPopulator serializationInfoPopulator)
		{
			serializationHost = serializationInfoPopulator.SerializationHost;
			deserializer = new BinaryDeserializer(serializationHost);
			this.serializationInfoPopulator = serializationInfoPopulator;
		}

		public ObjectGraphInfo ObjectGraphInfo
		{
			get{return objectGraphInfo;}
		}

		public SerializationHost SerializationHost
		{
			get{return serializationHost;}
		}

		public SerializationInfoPopulator SerializationInfoPopulator
		{
			get{return serializationInfoPopulator;}
		}

		public BinaryDeserializer Deserializer
		{
			get{return deserializer;}
		}

		public CreationInfoService CreationInfoService
		{
			get{return creationInfoService;}
		}

		public void AddConstroctorInfo(Type targetType, Type[] ctorArgs, string[] entries)
		{
			// The entries array names the entries that supply the constructor arguments, in
			// parameter order.
			creationInfoService.AddInfo(new CreationInfo(targetType, ctorArgs, entries));
		}

		public virtual object PopulateComponents(ObjectGraphInfo objectGraphInfo)
		{
			if(objectGraphInfo == null)
				throw new ArgumentNullException("objectGraphInfo");
			this.objectGraphInfo = objectGraphInfo;

			SerializationDataCollection data = ConvertToSerializationData(objectGraphInfo);
			serializationInfoPopulator.PopulateComponents(data);

			// The component of the last record is the result.
			return data[data.Count-1].Component;
		}

		public virtual SerializationDataCollection ConvertToSerializationData(ObjectGraphInfo objectGraphInfo)
		{
			SerializationDataCollection data = new SerializationDataCollection(DataCollectionUsage.ForDeserialization);
			foreach(ComponentInfo ci in objectGraphInfo.ComponentInfos)
			{
				data.Add(GetComponentData(ci));
			}
			SerializationDataCollection realData = new SerializationDataCollection(DataCollectionUsage.ForDeserialization);
			foreach(ComponentSerializationData csd in data)
			{
				// Replacements are applied here, after every record is built, so the final list
				// holds the container's instances.
				if(dataToReplacingData.ContainsKey(csd))
				{
					realData.Add(dataToReplacingData[csd] as ComponentSerializationData);
				}
				else
				{
					realData.Add(csd);
				}
			}
			return realData;
		}

		protected virtual ComponentSerializationData GetComponentData(ComponentInfo ci)
		{
			if(componentInfoToSerializationData.ContainsKey(ci))
			{
				return componentInfoToSerializationData[ci] as ComponentSerializationData;
			}
			// The record is marked as under construction before its references are followed, so a
			// reference back to it is recognised as a cycle.
			pendingReferences[ci] = new ArrayList();
			// For an ArrayInfo this string is the element type, which is what Array.CreateInstance
			// below needs.
			Type t = DefaultTypeProvider.Instance.GetType(ci.Type);
			SerializationInfo info = new SerializationInfo(t, new FormatterConverter());
			foreach(ObjectEntryInfo o in ci.Entries)
			{
				if(o is ValueEntryInfo)
				{
					ValueEntryInfo veInfo = o as ValueEntryInfo;
					info.AddValue(veInfo.Name, veInfo.Value);
				}
				else if(o is ReferenceEntryInfo)
				{
					ReferenceEntryInfo reInfo = o as ReferenceEntryInfo;
					ComponentInfo ciInfo = objectGraphInfo.GetComponentInfoById(reInfo.ID);
					// A reference back to a record still being built (a cycle) is added once its
					// component exists.
					if(pendingReferences.ContainsKey(ciInfo))
					{
						((ArrayList)pendingReferences[ciInfo]).Add(new object[]{info, reInfo.Name});
						continue;
					}
					// Any other reference is built first, recursively, and stored with the runtime
					// type of the built object.
					object referencedComponent = UnwrapReference(ciInfo);
					info.AddValue(reInfo.Name, referencedComponent, referencedComponent.GetType());
				}
			}
			object component = null;
			ComponentSerializationData serializationData = null;
			if(ci is ArrayInfo)
			{
				ArrayInfo ai = ci as ArrayInfo;
				// Lengths gives one size per dimension.
				component = Array.CreateInstance(t, ai.Lengths);
				PopulateArray((Array)component, info);
				serializationData = new ArraySerializationData((Array)component);
			}
			else
			{
				component = CreateComponent(t, info);
				serializationData = new ComponentSerializationData(component, info);
			}
			componentInfoToSerializationData[ci] = serializationData;
			idToCreatedComponent[ci.ID] = serializationData;
			// Example: A references B and B references A. Building A builds B, whose entry for A
			// is queued because A is pending, so B is created without it. Once A exists, B's
			// SerializationInfo receives A here, and only the later populate step can pass it on
			// to B.
			foreach(object[] waiting in (ArrayList)pendingReferences[ci])
			{
				((SerializationInfo)waiting[0]).AddValue((string)waiting[1], component, component.GetType());
			}
			// Removing the mark lets later references to this record use the cached data.
			pendingReferences.Remove(ci);
			foreach(ObjectEntryInfo o in ci.Entries)
			{
				if(o is ReferenceEntryInfo)
				{
					ReferenceEntryInfo reInfo = o as ReferenceEntryInfo;
					if(idToCreatedComponent.ContainsKey(reInfo.ID))
					{
						ComponentSerializationData csd = idToCreatedComponent[reInfo.ID] as ComponentSerializationData;
						// When the container exposes the member as a read-only property, the
						// object it already holds takes the place of the one built from the
						// referenced record. That record's SerializationInfo is kept, so the held
						// object is what gets populated.
						if(IsGetFromContainer(t, reInfo))
						{
							object value = GetPropertyValue(t, reInfo.Name, component);
							dataToReplacingData[csd] = new ComponentSerializationData(value, csd.SerializationInfo);
						}
					}
				}
			}
			return serializationData;
		}

		/// <summary>
		/// Elements are set in the order the entries were added, starting at index 0, the last
		/// index changing fastest.
		/// </summary>
		protected virtual void PopulateArray(Array array, SerializationInfo info)
		{
			int i = 0;
			foreach(SerializationEntry entry in info)
			{
				array.SetValue(entry.Value, DeserializerBase.GetIndices(array, i));
				i++;
			}
		}

		protected virtual bool IsGetFromContainer(Type containerType, ReferenceEntryInfo refEntry)
		{
			PropertyInfo info = containerType.GetProperty(refEntry.Name);
			// True only for a public property of that name that has no setter.
			return info != null && !info.CanWrite;
		}

		protected virtual object GetPropertyValue(Type type, string propertyName, object component)
		{
			PropertyInfo info = type.GetProperty(propertyName);
			return info.GetValue(component,null);
		}

		protected virtual object UnwrapReference(ComponentInfo ci)
		{
			// Builds the record if it is not built yet; a cached record returns its existing
			// component.
			return GetComponentData(ci).Component;
		}

		public event CreationEventHandler Creating;

		/// <summary>
		/// Tries three ways in order: a registered constructor whose parameter types match, a
		/// Creating handler that sets Component, and the deserializer's own creation. Any failure
		/// reading a constructor argument from the info, such as a missing entry or a failed
		/// conversion, drops to the next way.
		/// </summary>
		protected virtual object CreateComponent(Type type, SerializationInfo info)
		{
			CreationInfo cInfo = creationInfoService.GetInfo(type);
			if(cInfo!=null)
			{
				Type[] ctorArgTypes = cInfo.CtorArgTypes;
				ConstructorInfo ctor = type.GetConstructor(ctorArgTypes);
				if(ctor!=null)
				{
					string[] ctorArgNames = cInfo.CtorArgNames;
					object[] ctorArgValues = new object[ctorArgTypes.Length];
					bool failed = false;
					for(int i=0; i<ctorArgNames.Length; i++)
					{
						try
						{
							ctorArgValues[i] = info.GetValue(ctorArgNames[i], ctorArgTypes[i]);
						}
						catch
						{
							failed = true;
							break;
						}
					}
					if(!failed)
					{
						return ctor.Invoke(ctorArgValues);
					}
				}
			}
			if(Creating != null)
			{
				CreationEventArgs args = new CreationEventArgs(type, info);
				Creating(this, args);
				// When several handlers share one args object, the value left by the last one to
				// set it is used.
				if(args.Component != null)
				{
					return args.Component;
				}
			}
			return deserializer.CreateComponent(type, info);
		}
	}
	#endregion ObjectGraphInfoPopulator
}
