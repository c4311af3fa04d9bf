using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Walks the graph breadth-first from a root and gathers one data record per reachable object.
	/// Writing the XML is left to others.
	/// </summary>
	public class SerializationInfoCollector
	{
		/// <summary>
		/// Public instance members only. Property reading uses this directly, while field reading
		/// widens it itself.
		/// </summary>
		protected const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public;

		private SerializationHost serializationHost;

		public SerializationInfoCollector(SerializationHost serializationHost)
		{
			if (serializationHost == null)
				throw new ArgumentNullException("serializationHost");
			
			this.serializationHost = serializationHost;
		}

		public SerializationHost SerializationHost {get {return serializationHost;}}
		public SerializationTypeCollection ComponentTypes {get {return serializationHost.ComponentTypes;}}

		protected void HandleException(Exception e)
		{
			serializationHost.HandleSerializationException(e);
		}
		public event ExceptionEventHandler ExceptionOnSerialization
		{
			add {serializationHost.ExceptionOnSerialization += value;}
			remove {serializationHost.ExceptionOnSerialization -= value;}
		}

		protected ISurrogateSelector SurrogateSelector {get {return serializationHost.SurrogateSelector;}}
		protected StreamingContext Context {get {return serializationHost.Context;}}
		protected ISerializationFilter SerializationFilter {get {return serializationHost.SerializationFilter;}}

		private SerializationDataCollection collectedObjectsData;
		private Hashtable collectedObjects;
		private Queue objectQueue;
 
		//обхід всіх об'єктів і їх піддеревів і отримання даних
		//для серіалізації (але не власне серіалізація)
		public virtual SerializationDataCollection CollectObjectData(object root)
		{
			// Walk state lives in fields and is rebuilt per call, so overlapping calls on one
			// instance would share it.
			collectedObjectsData = new SerializationDataCollection();
			collectedObjects = new Hashtable();
			objectQueue = new Queue();
			objectQueue.Enqueue(root);
			// Marking the root as seen first stops a reference back to it from queuing it again. A
			// null root makes Hashtable.Add throw here.
			collectedObjects.Add(root, null);
 
			// Each object is dequeued once. The seen-table value records which object first
			// reached it, and is null for the root.
			while(objectQueue.Count > 0)
			{
				object obj = objectQueue.Dequeue();
				
				if (SerializationFilter != null)
					SerializationFilter.ShouldSerialize(obj);

				ComponentSerializationData data = GetObjectData(obj);
				collectedObjectsData.Add(data);

				SerializationEntry entry;
				SerializationInfoEnumerator infoEnm = data.SerializationInfo.GetEnumerator();
				while(infoEnm.MoveNext())
				{
					entry = infoEnm.Current;
					// Only gathered values are followed, so members dropped by type rules or the
					// filter are never visited.
					PossibleEnqueueObject(entry.Value, obj);
				}
 
				// Array elements are reached through the array itself rather than through member
				// entries.
				if (data is ArraySerializationData)
					foreach(object arrayObj in (data as ArraySerializationData).Array)
						PossibleEnqueueObject(arrayObj, obj);
			}

			return collectedObjectsData;
		}

		protected void PossibleEnqueueObject(object component, object enqueuedBy)
		{
			// Null and every value whose type code is not Object (primitives, strings, enums,
			// DateTime, decimal) are written inline and never queued. Other boxed structs are
			// queued, and equal boxes count as already seen because Hashtable compares with Equals.
			if (component != null && 
				TypeMembersTable.GetTypeCode(component) == TypeCode.Object &&
				ShouldSerializeObject(component) &&
				!collectedObjects.Contains(component))
			{
				objectQueue.Enqueue(component);
				collectedObjects.Add(component, enqueuedBy);
			}
		}

		/// <summary>
		/// With no filter set, every value passes.
		/// </summary>
		protected bool ShouldSerializeObject(object component)
		{
			return (SerializationFilter == null || SerializationFilter.ShouldSerialize(component));
		}
 
		//отримання даних для серіалізації об'єкта component
		public virtual ComponentSerializationData GetObjectData(object component)
		{
			if (component == null)
				return null;

			ComponentSerializationData data;
			// Arrays get ArraySerializationData so their elements can be walked and written apart
			// from member entries.
			if (component.GetType().IsArray)
				data = new ArraySerializationData(component as Array);
			else
				data = new ComponentSerializationData(component);
			GatherSerializationInfo(component, data.SerializationInfo);
			return data;
		}

		protected void GatherSerializationInfo(object component, SerializationInfo info)
		{
			if (component == null)
				return;

			// Delegates and Types are checked before any type rule. They are always written as
			// target plus method name, or as assembly-qualified name, never by member reflection.
			if (component is Delegate)
			{
				SerializeDelegate(component as Delegate, info, Context);
				return;
			}
			if (component is Type)
			{
				SerializeType(component as Type, info, Context);
				return;
			}

			// Registered types use only their fields-or-properties rule and bypass surrogates and
			// ISerializable. All others go through the full precedence chain.
			if (ComponentTypes.Contains(component.GetType()))
				GetCustomObjectData(component, info, Context);
			else
				GetObjectData(component, info, Context);
		}

		/// <summary>
		/// A value other than ByFields or ByProperties throws instead of writing nothing.
		/// </summary>
		protected virtual void GetCustomObjectData(object component, SerializationInfo info, StreamingContext context)
		{
			ComponentSerializationType serializationType = this.ComponentTypes.GetSerializationType(component.GetType());
			switch(serializationType)
			{
				case ComponentSerializationType.ByFields:
					GetObjectFields(component, info, context);
					break;
				case ComponentSerializationType.ByProperties:
					GetObjectProperties(component, info, context);
					break;
				default:
					throw new ArgumentException(
						string.Format(
						"Undefined value of ComponentSerializationType for {0} type", 
						component.GetType().FullName));
			}
		}

		/// <summary>
		/// GetFields on the runtime type omits base classes' private fields, so those are collected
		/// by the loop below. Each failing field goes to the host's handler, and the rest continue.
		/// </summary>
		protected virtual void GetObjectFields(object component, SerializationInfo info, StreamingContext context)
		{
			Type componentType = component.GetType();
			SerializationTypeInfo typeInfo = ComponentTypes[componentType];
 
			//вся сіль зараз буде стосуватись тільки полів, всіх і не тільки public
			FieldInfo [] fields = componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			object currentValue;
			foreach(FieldInfo field in fields)
			{
				// A null typeInfo means the type is unregistered, and every field is kept.
				if (typeInfo == null || typeInfo.ShouldSerializeMember(field.Name))
				{
					try
					{
						//безпосереднє отримання поточного значення поля з об'єкта
						currentValue = field.GetValue(component);
						//безпосереднє додавання інформації в SerializationInfo або ж додавання посилання
 
						if (!ShouldSerializeObject(currentValue))
							continue;

						// A value the filter rejects gets no entry at all, not a null entry.
						info.AddValue(FormatMemberName(typeInfo, componentType, field), currentValue);
					}
					catch (Exception e)
					{
						HandleException(e);
					}
				}
			}
 
			// Base-class entries are named with the base type. Under IncludeTypeName, a private
			// field sharing a derived field's name gets its own key. Under ShortName, AddValue
			// throws on the duplicate and the error goes to HandleException.
			for(Type baseType = componentType.BaseType; baseType != typeof(object); baseType = baseType.BaseType)
			{
				FieldInfo [] baseFields = baseType.GetFields(
					BindingFlags.NonPublic | BindingFlags.Instance);
 
				foreach(FieldInfo field in baseFields)
				{
					// Protected and internal base fields already came with the first GetFields
					// call, so only private ones are taken here.
					if (!field.IsPrivate)
						continue;

					if (typeInfo == null || typeInfo.ShouldSerializeMember(field.Name))
					{
						try
						{
							currentValue = field.GetValue(component);

							if (!ShouldSerializeObject(currentValue))
								continue;

							info.AddValue(FormatMemberName(typeInfo, baseType, field), currentValue);
						}
						catch (Exception e)
						{
							HandleException(e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes public properties with a public getter that are writable. Read-only ones are taken
		/// too when their type is a list or collection.
		/// </summary>
		protected virtual void GetObjectProperties(object component, SerializationInfo info, StreamingContext context)
		{
			//if the component is null then this method does't do anything
			if (component == null)
				return;
 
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
						(IsIList(property.PropertyType) || IsICollection(property.PropertyType) || property.CanWrite))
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
				}
			}
		}

		/// <summary>
		/// Example: member "x" of a type the TypeProvider names "T" gives "T.x" under
		/// IncludeTypeName. It gives "x" under ShortName or with no type rules.
		/// </summary>
		protected string FormatMemberName(SerializationTypeInfo typeInfo, Type componentType, MemberInfo memberInfo)
		{
			if (typeInfo == null)
				return memberInfo.Name;

			switch(typeInfo.MembersNameFormat)
			{
				case MembersNameFormat.ShortName:
					return memberInfo.Name;
				case MembersNameFormat.IncludeTypeName:
					return serializationHost.TypeProvider.GetTypeName(componentType) + "." + memberInfo.Name;
				default:
					throw new ArgumentException("Undefined value of MembersNameFormat for " + componentType.FullName + " type");
			}
		}

		protected bool IsIList(Type type)
		{
			return (typeof(IList).IsAssignableFrom(type));
		}
		protected bool IsICollection(Type type)
		{
			return (typeof(ICollection).IsAssignableFrom(type));
		}

		//критичний метод
		//цей метод завжди збирає усю доступну інформацію
		public virtual void GetObjectData(object component, SerializationInfo info, StreamingContext context)
		{
			//метод, який працює з серіалізацією об'єкта з врахуванням усіх типів серіалізації
			
			//якщо component == null, тоді метод нічого не повинен робити

			if (component == null)
				return;

			//якщо це Surrogate-об'єкт відповідної ISurrogateSelector
			ISerializationSurrogate surrogate =
				serializationHost.GetProperSerializationSurrogate(component);

			// Precedence is surrogate, then ISerializable, then [Serializable] members, then the
			// type's own rule. Only the first that applies runs.
			if (surrogate != null)
			{
				SerializeBySurrogate(surrogate, component, info, context);
				return;
			}

			//якщо він утілює ISerializable інтерфейс (навіть вручну)
			else
			if (component is ISerializable)
				InCaseOfImplementsISerializable(component, info, context);

			//якщо це serializable-об'єкт
			else
			if (component.GetType().IsSerializable)
				InCaseOfSerializable(component, info, context);

			//якщо це не ні те, ні те, тоді викликається 
			//метод GetCustomObjectData, який залежно від типу серіалізації 
			//викликає метод або GetObjectProperties, або ж GetObjectFields
			else
				GetCustomObjectData(component, info, context);
		}

		/// <summary>
		/// Only the target and method name are kept. A static method gives a null target, and a
		/// non-null target is queued and walked like any other value.
		/// </summary>
		public virtual void SerializeDelegate(Delegate component, SerializationInfo info, StreamingContext context)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			info.AddValue(BinaryFormatter.delegateMemberName_Target, component.Target);
			info.AddValue(BinaryFormatter.delegateMemberName_Method, component.Method.Name);
		}

		public virtual void SerializeType(Type component, SerializationInfo info, StreamingContext context)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			info.AddValue(BinaryFormatter.typeMemberName_Name, component.AssemblyQualifiedName);
		}

		//метод для Surrogate-об'єкта
		public virtual bool GatherBySurrogate(object component, SerializationInfo info, StreamingContext context)
		{
			//методи Gather*
			//цей метод викликає SerializeBy*
			//SerializeBy* і Serialize* - конкретні типи
			//серіалізуючі об'єкти 

			ISerializationSurrogate surrogate =
				serializationHost.GetProperSerializationSurrogate(component);

			// Returns false when the host offers no surrogate, so the caller can fall back.
			if (surrogate == null)
				return false;

			SerializeBySurrogate(surrogate, component, info, context);

			return true;
		}

		//метод для Surrogate-об'єкта
		public virtual void SerializeBySurrogate(ISerializationSurrogate surrogate, object component, SerializationInfo info, StreamingContext context)
		{
			if (surrogate == null)
				throw new ArgumentNullException("surrogate");
			// A throwing surrogate goes to HandleException, and entries it added before failing
			// stay in info.
			try
			{
				surrogate.GetObjectData(component, info, context);
			}
			catch(Exception e)
			{
				HandleException(e);
			}
		}

		//метод для об'єктів, які є serializable, отримування даних для серіалізації
		public virtual void InCaseOfSerializable(object component, SerializationInfo info, StreamingContext context)
		{
			// Members and values are parallel arrays matched by index.
			MemberInfo[] members = FormatterServices.GetSerializableMembers(component.GetType(), context);
			object[] values = FormatterServices.GetObjectData(component, members);
			for(int i = 0, count = values.Length; i < count; i++)
			{
				//і знову try-catch-блок (зрозуміло)
				try
				{
					info.AddValue(members[i].Name, values[i]);
				}
				catch(Exception e)
				{
					HandleException(e);
				}
			}
		}

		//метод для об'єктів, які є ISerializable, отримування даних для серіалізації
		public virtual void InCaseOfImplementsISerializable(object component, SerializationInfo info, StreamingContext context)
		{
			try
			{
				(component as ISerializable).GetObjectData(info, context);
			}
			catch(Exception e)
			{
				HandleException(e);
			}
		}
	}
}
