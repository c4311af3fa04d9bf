/*
 * Adjusts reflection-based data collection for XML serialization. By default GetObjectData skips
 * surrogate, ISerializable and serializable-type handling and goes straight to the base class's
 * per-type choice between fields and properties. On the property path, a collection is written as
 * numbered element entries. Any other object gets one entry for each public, non-indexed property
 * whose getter is public and which is writable, list- or collection-typed, or allowed as read-only
 * by a flag or by AdditionalTypeInfo. CollectingProperty handlers can veto single properties by
 * calling SuppressCollecting.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	public class AdvancedInfoCollector : SerializationInfoCollector
	{
		public AdvancedInfoCollector(SerializationHost host) : base(host) {}

		bool needCollectReadOnly = false;
		public bool NeedCollectReadOnlyProperties
		{
			get {return needCollectReadOnly;}
			set {needCollectReadOnly = value;}
		}
		
		bool onlyCustomDataCollecting = true;
		public bool OnlyCustomDataCollecting
		{
			get {return onlyCustomDataCollecting;}
			set {onlyCustomDataCollecting = value;}
		}

		SerializationTypeInfoService additionalTypeInfo = new SerializationTypeInfoService();
		public SerializationTypeInfoService AdditionalTypeInfo
		{
			get {return additionalTypeInfo;}
		}

		public override void GetObjectData(object component, SerializationInfo info, StreamingContext context)
		{
			if (OnlyCustomDataCollecting)
				base.GetCustomObjectData(component, info, context);
			else
				base.GetObjectData(component, info, context);
		}

		protected override void GetObjectProperties(object component, SerializationInfo info, StreamingContext context)
		{
			if (component == null)
				return;

			// Any IList is also an ICollection, so every collection takes the element path and its
			// own properties, such as Count, are not written.
			if (component is IList || component is ICollection)
				CollectListElements(component, info, context);
			else
				CollectAllProperties(component, info, context);
		}

		protected virtual void CollectListElements(object component, SerializationInfo info, StreamingContext context)
		{
			ICollection  collection = component as ICollection;
			if (collection == null)
				return;

			int index = 0;
			string name = "CollectionElement";
			foreach(object obj in collection)
			{
				// Entries are named CollectionElement_0_, CollectionElement_1_ and so on in
				// enumeration order, each typed as object, as AdvancedInfoPopulator reads them.
				info.AddValue(name + "_" + index.ToString() + "_", obj, typeof(object));
				index++;
			}
		}

		protected virtual void CollectAllProperties(object component, SerializationInfo info, StreamingContext context)
		{
			Type componentType = component.GetType();
			SerializationTypeInfo typeInfo = ComponentTypes[componentType];
 
			//працюємо наразі тільки з public-властивостями
			//можна працювати з усіма (маючи необхідні дозволи)
			PropertyInfo [] properties = componentType.GetProperties(bindingFlags);
 
			object currentValue;
			foreach(PropertyInfo property in properties)
			{
				if (typeInfo == null || typeInfo.ShouldSerializeMember(property.Name))
				{
					//якщо можна записати або IList, тоді беремо
					if (property.GetGetMethod() != null &&
						property.GetIndexParameters().Length == 0 &&
						(property.CanWrite || 
						IsIList(property.PropertyType) || IsICollection(property.PropertyType) ||
						NeedCollectReadOnlyProperty(component, property)))
					{
						// Handlers run before the value is read and can call SuppressCollecting to
						// skip only this property. An exception thrown by a handler is not caught
						// here.
						OnCollectProperty(component, property);

						if (canCollect)
						{
							try
							{	
								//безпосереднє отримання поточного значення властивості з об'єкта
								currentValue = property.GetValue(component, (object[])null);
								//безпосереднє додавання інформації в SerializationInfo або ж додавання посилання

								info.AddValue(FormatMemberName(typeInfo, componentType, property), currentValue);
							}
							catch (Exception e)
							{
								HandleException(e);
							}
						}
						// Resetting after each candidate keeps a suppression from carrying over to
						// the next property.
						canCollect = true;		
					}
				}
			}
		}

		protected bool canCollect = true;
		public void SuppressCollecting()
		{
			canCollect = false;
		}

		CollectingHandler collectingPropertyHandler;
		public event CollectingHandler CollectingProperty
		{
			// Synchronized accessors lock on this collector while a handler is added or removed.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { collectingPropertyHandler += value; }
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { collectingPropertyHandler -= value; }
		}

		protected virtual void OnCollectProperty(object component, PropertyInfo property)
		{
			if (collectingPropertyHandler != null)
				collectingPropertyHandler(this, new CollectingEventArgs(component, property, property.PropertyType));
		}

		/// <summary>
		/// Reached only for a property that is neither writable nor list- or collection-typed.
		/// Names are compared with case-sensitive string equality. For example, with the flag off
		/// and AdditionalTypeInfo listing "Count" for the component's type, a get-only Count is
		/// collected.
		/// </summary>
		protected virtual bool NeedCollectReadOnlyProperty(object component, PropertyInfo property)
		{
			if (NeedCollectReadOnlyProperties)
				return true;

			SerializationTypeInfo typeInfo = additionalTypeInfo.GetSerializationTypeInfo(component.GetType());

			if (typeInfo != null)
				foreach(string key in typeInfo.MembersList)
					if (key == property.Name)
						return true;

			return NeedCollectReadOnlyProperties;
		}

		/// <summary>
		/// decimal, DateTime and other non-primitive structs give false.
		/// </summary>
		protected bool IsPrimitiveType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				return true;
			else
				return false;
		}
	}
}
