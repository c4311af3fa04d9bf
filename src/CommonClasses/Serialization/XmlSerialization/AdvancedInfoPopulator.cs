using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using Special.DataServices;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	/// <summary>
	/// Represents a cass that does not use any serialization specific techinque (such as serialization attributes)
	/// to recover serialized object structure and properties. It works under the assumption that every component
	/// instance mandatorily has a constructor that initialize all vital properties that need to be serialized.
	/// Only component collections are not initialized in constructor and must be recovered by AdvancedInfoPopulator.
	/// This data collections are recognised by collection data entries. Every collection data entry has name
	/// tarting with "CollectionElement". This so called collection data entries contain serialized data of
	/// collcetion element. To set collection element values AdvancedInfoPopulator call a proper method of collecction class.
	/// It uses GetAddMethod and GetContainsMethod methods to find out how a collection can be manipulated.
	/// If a collection only implements ICollection interface, there may be a problem adding recovered elements
	/// and determining if collection cnatains an element not to be a dupliacate.
	/// </summary>
	public class AdvancedInfoPopulator : SerializationInfoPopulator
	{
		public AdvancedInfoPopulator (SerializationHost host) : base(host)
		{
		}

		public override void PopulateComponents (SerializationDataCollection dataCollection)
		{
			// Maps each component to its data before population, so that a collection exposed
			// through a read-only property can find its own entries. A component listed twice
			// keeps its last data.
			componentToSerializationData = new Hashtable ();
			foreach (ComponentSerializationData data in dataCollection) {
				componentToSerializationData[data.Component] = data;
			}   
			base.PopulateComponents (dataCollection);
		}

		protected ComponentSerializationData GetDataByComponent (object component)
		{
			if (component == null)
				return null;
			return componentToSerializationData[component] as ComponentSerializationData;
		}	

		protected override void SetObjectProperties (ComponentSerializationData data, SerializationTypeInfo typeInfo)
		{	
			// populatedComponents lives as long as this populator, so a component reached twice,
			// whether through a property or a later pass, is populated only once, even across
			// calls.
			if (populatedComponents.ContainsKey (data.Component)) {
				return;
			}
			if (IsCollection (data.Component)) {
				SetCollectionElements (data);
				populatedComponents.Add (data.Component, null);
				return;
			}		
			try {
				object component = data.Component;
				foreach (SerializationEntry entry in data.SerializationInfo) {
					if (typeInfo != null && !typeInfo.ShouldSerializeMember (entry.Name))
						continue;
					PropertyInfo propertyInfo = component.GetType ().GetProperty (entry.Name, BindingFlags.Instance | BindingFlags.Public);
					if (propertyInfo == null || propertyInfo.GetGetMethod().GetParameters().Length > 1) continue;
					if (propertyInfo.CanWrite) {
						try {
							if (propertyInfo.PropertyType.IsEnum) {
								propertyInfo.SetValue (component, Enum.ToObject(propertyInfo.PropertyType, entry.Value), null);
							} else {
								propertyInfo.SetValue (component, entry.Value, null);
							}            
						} catch (Exception e) {
							HandleException (new PropertySettingException (component, entry.Name, entry.Value, e));
						}
						continue;
					}
					Type propType = propertyInfo.PropertyType;
					// A read-only collection property cannot be replaced, so the existing instance
					// is filled from its own data entry instead.
					if (typeof (ICollection).IsAssignableFrom (propType) || typeof (IList).IsAssignableFrom (propType)) {
						object propValue = propertyInfo.GetValue (component, null);
						if (propValue != null) {
							ComponentSerializationData propData = GetDataByComponent (propValue);
							if (propData != null)
								SetObjectProperties(propData);
						}
					}
				}
				populatedComponents.Add (data.Component, null);
			} catch (Exception e) {
				throw e;
			}
		}

		protected virtual bool IsCollection (object component)
		{
			return component is IList || component is ICollection;
		}

		protected virtual void SetCollectionElements (ComponentSerializationData data)
		{
			foreach (SerializationEntry entry in data.SerializationInfo) {
				AddElementToCollection (data, entry);
			}
		}

		protected virtual void AddElementToCollection (ComponentSerializationData data, SerializationEntry entry)
		{
			if (!entry.Name.StartsWith ("CollectionElement"))
				return;
			// Add and Contains must take exactly the recorded element type. Without Add the
			// element is dropped, and if Add throws the exception is handled by the host.
			MethodInfo addMethod = GetAddMethod (data.Component, entry.ObjectType);
			MethodInfo containsMethod = GetContainsMethod (data.Component, entry.ObjectType);
			if (addMethod == null)
				return;
			bool contains = false;
			// Contains keeps elements that were already added by the constructor from being added
			// twice.
			if (containsMethod != null)
				contains = (bool)containsMethod.Invoke (data.Component, new object[]{entry.Value});
			if (!contains) {
				try {
					addMethod.Invoke (data.Component, new object[]{entry.Value});
				} catch (Exception e) {
					HandleException (e);
				}
			}
		}

		protected virtual MethodInfo GetAddMethod (object component, Type argumentType)
		{
			Type componentType = component.GetType ();
			return componentType.GetMethod ("Add", new Type[]{argumentType});
		}

		protected virtual MethodInfo GetContainsMethod (object component, Type argumentType)
		{
			Type componentType = component.GetType ();
			return componentType.GetMethod ("Contains", new Type[]{argumentType});
		}

		protected override bool IsCustomSerializable (ComponentSerializationData data)
		{
			// Treating nothing as custom routes every component through CustomSetObjectData in the
			// first pass of PopulateComponents.
			return false;
		}

		protected override void StandartSetObjectData (ComponentSerializationData data)
		{
			CustomSetObjectData (data);
		}
		
		protected Hashtable componentToSerializationData;
		// Keyed by reference, so two equal boxed structs are each populated.
		private Hashtable populatedComponents = new Hashtable (System.Collections.Generic.ReferenceEqualityComparer.Instance);
	}	
}
