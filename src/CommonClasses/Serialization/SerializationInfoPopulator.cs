/*
 * Fills already created objects with the values saved in their SerializationInfo, using the type
 * settings, surrogates and recovery helper of the SerializationHost passed to the constructor.
 * PopulateComponents first runs TryToPopulateComponent on each entry, which routes delegates,
 * ISerializable, surrogate, [Serializable] and field-based types to their own setters. Entries
 * still flagged ShouldSerialize are then filled by properties or fields over repeated rounds while
 * the recovery helper asks for more. IDeserializationCallback is raised only after every round has
 * finished. Setter failures go to the host's exception handler, so one bad member does not stop
 * the rest.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Special.DataServices;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Represents a class that populates objects provided by SerializationDataCollection object
	/// with previously serialized data stored in provided SerializationInfo object.
	/// </summary>
	public class SerializationInfoPopulator
	{
		/// <summary>
		/// Rejecting null here lets every member use the host without further checks.
		/// </summary>
		public SerializationInfoPopulator (SerializationHost serializationHost)
		{
			if (serializationHost == null)
				throw new ArgumentNullException ("serializationHost");
			this.serializationHost = serializationHost;
		}

		/// <summary>
		/// Gets SerializationHost instance that represents context of serialization.
		/// </summary>
		public SerializationHost SerializationHost {
			get {return serializationHost;}
		}

		protected IRecoverSupporter RecoverSupporter {
			get {return serializationHost.RecoverSupporter;}
		}

		/// <summary>
		/// Gets SerializationHost context of serialization.
		/// </summary>
		protected StreamingContext Context {
			get {return serializationHost.Context;}
		}

		/// <summary>
		/// Hands the exception to the host, which decides whether deserialization goes on.
		/// </summary>
		protected void HandleException (Exception e)
		{
			serializationHost.HandleDeserializationException (e);
		}

		/// <summary>
		/// Represents method that will handle component serialization exception.
		/// </summary>
		public event ExceptionEventHandler ExceptionOnDeserialization {
			add {serializationHost.ExceptionOnDeserialization += value;}
			remove {serializationHost.ExceptionOnDeserialization -= value;}
		}

		/// <summary>
		/// Each later round passes a higher recoverLevel to the recovery helper. For example, a
		/// helper that says populate at levels 0 and 1 and not at 2 makes an entry be set three
		/// times, and the loop stops after the level-2 round. Without a helper there is exactly one
		/// round.
		/// </summary>
		public virtual void PopulateComponents (SerializationDataCollection dataCollection)
		{
			// First try to serialize custom serializable objects
			foreach (ComponentSerializationData data in dataCollection)
				if (TryToPopulateComponent (data)) 
					data.ShouldSerialize = false;

			// other objects
			bool anyUnresolvedWasResolved;
			SerializationTypeInfo stInfo;
			bool populate;
			int recoverLevel = 0;
			// The loop ends after a round in which no entry asked to be populated again.
			do {
				anyUnresolvedWasResolved = false;
				foreach (ComponentSerializationData data in dataCollection) 
					if (data.ShouldSerialize) {
						stInfo = serializationHost.ComponentTypes [data.Component.GetType ()];
						if (RecoverSupporter != null) {
							// Whatever the helper answers, the entry is still populated in this
							// round with the info it returns; populate only decides whether
							// another round follows.
							stInfo = RecoverSupporter.GetPartialObjectRecoveringInfo (data.Component, recoverLevel, stInfo, out populate);
							if (!populate) {
								data.ShouldSerialize = false;
							} else 
								anyUnresolvedWasResolved = true;
						} else {
							data.ShouldSerialize = false;
						}
						if (stInfo.SerializationType == ComponentSerializationType.ByProperties) {
							SetObjectProperties (data, stInfo);
						} else {
							SetObjectFields (data, stInfo);
						}
					}
				recoverLevel ++;
			} while (anyUnresolvedWasResolved);

			// Callbacks run last, so each object sees the others already filled; the populator is
			// passed as the sender.
			NotifyDeserializationCallbacks (dataCollection);
		}

		protected virtual bool IsCustomSerializable (ComponentSerializationData data)
		{
			return serializationHost.ComponentTypes.Contains(data.Component.GetType ());
		}

		public virtual void PopulateComponent (ComponentSerializationData data)
		{
			// A by-properties type is left by TryToPopulateComponent and gets its properties here;
			// a recovering type was already populated there.
			if (!TryToPopulateComponent(data) && IsSerializedByProperties (data.Component.GetType ())) {
				SetObjectProperties (data);
			}
		}

		/// <summary>
		/// Returns true when no later pass is needed: delegates and Type objects, or types whose
		/// registered info is missing or does not support recovering. Returns false for registered
		/// by-properties types and for recovering types, which PopulateComponents then handles in
		/// its rounds.
		/// </summary>
		protected virtual bool TryToPopulateComponent (ComponentSerializationData data)
		{
			if (data == null) throw new ArgumentNullException ("data");
      
			if (data.Component is Delegate) {
				PopulateDelegate(data);
				return true;
			}

			// Type instances are left as they are.
			if (data.Component is Type)
				return true;

			if (!IsCustomSerializable (data)) {
				StandartSetObjectData (data);
			} else if (!IsSerializedByProperties (data.Component.GetType ())) {
				SetObjectFields (data);
			} else {   
				return false;
			}

			SerializationTypeInfo typeInfo = serializationHost.ComponentTypes[data.Component.GetType ()];
			if (typeInfo == null) return true;
			return !typeInfo.SupportsRecovering;
		}

		public virtual void PopulateDelegate (ComponentSerializationData data)
		{
			if (!(data.Component is Delegate))
				throw new ArgumentException ("data.Component must be a delegate");
			// The delegate's (object, string) constructor is run again on the existing instance
			// with the saved target and method name.
			Object target = data.SerializationInfo.GetValue (BinaryFormatter.delegateMemberName_Target, typeof (Object));
			string method = data.SerializationInfo.GetValue (BinaryFormatter.delegateMemberName_Method, typeof (Object)) as string;
			delegateDeserializationCtor.Invoke (data.Component, new Object[]{target, method});
		}

		public virtual void CustomSetObjectData (ComponentSerializationData data)
		{
			if (data == null) throw new ArgumentNullException ("data");
			Type type = data.Component.GetType ();
			// Types that are not registered reach the default branch and throw.
			ComponentSerializationType serType = serializationHost.ComponentTypes.GetSerializationType (type);
			switch (serType) {
			case ComponentSerializationType.ByFields:
				SetObjectFields (data);
				break;
			case ComponentSerializationType.ByProperties:
				SetObjectProperties (data);
				break;
			default:
				throw new ArgumentException (string.Format ("Undefined value of ComponentSerializationType for {0} type", type.FullName));
			}
		}

		protected virtual void SetObjectFields (ComponentSerializationData data)
		{
			SerializationTypeInfo typeInfo = serializationHost.ComponentTypes[data.Component.GetType ()];
			SetObjectFields (data, typeInfo);
		}

		public virtual void SetObjectFields (ComponentSerializationData data, SerializationTypeInfo typeInfo)
		{
			if (data == null) throw new ArgumentNullException ("data");
      
			object component = data.Component;
			Type componentType = component.GetType ();
      
			foreach (SerializationEntry entry in data.SerializationInfo) {
				// Members the type info excludes are skipped before any reflection lookup.
				if (typeInfo != null && !typeInfo.ShouldSerializeMember (entry.Name))
					continue;
				FieldInfo fieldInfo = ParseFieldName (entry.Name, typeInfo, componentType);
	
				if (fieldInfo == null)
					continue;
				try {
					if (fieldInfo.FieldType.IsEnum) {
						// Enum.ToObject accepts a stored enum or a stored integer of the
						// underlying type.
						fieldInfo.SetValue (component, Enum.ToObject (fieldInfo.FieldType, entry.Value));
					} else {
						fieldInfo.SetValue (component, entry.Value);
					}
				} catch (Exception e) {
					HandleException (new PropertySettingException (component, entry.Name, entry.Value, e));
					continue;
				}
			}
		}

		/// <summary>
		/// Returns null when no such field exists, and the caller then skips the entry.
		/// </summary>
		protected FieldInfo ParseFieldName (string fieldName, SerializationTypeInfo typeInfo, Type componentType)
		{
			if (typeInfo == null)
				return componentType.GetField (fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	  
			switch (typeInfo.MembersNameFormat) {
			case MembersNameFormat.ShortName:
				return componentType.GetField (fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			case MembersNameFormat.IncludeTypeName:
				// The last dot is the split point, so "Ns.Base.count" gives type "Ns.Base" and
				// field "count". The prefix picks the declaring type, which is needed because
				// GetField on a derived type does not find private fields declared in a base
				// class.
				int dot = fieldName.LastIndexOf (".");
				if (dot == -1)
					throw new ArgumentException (string.Format ("Deserialized field name value {0} does not match MembersNameFormat.IncludeTypeName pattern.", fieldName), "fieldName");
				string usedType = fieldName.Substring (0, dot);
				string usedFieldName = fieldName.Substring (dot+1, fieldName.Length-dot-1);
				Type fieldHolderType = SerializationHost.TypeProvider.GetType (usedType);
				if (fieldHolderType == null)
					throw new ArgumentException (string.Format ("Cannot obtain type named '{0}' using current TypeProvider.", usedType), "fieldName");
				return fieldHolderType.GetField (usedFieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			default:
				throw new ArgumentException (string.Format ("Undefined value of MembersNameFormat for {0} type", typeInfo.Type.FullName));
			}
		}

		protected virtual void SetObjectProperties (ComponentSerializationData data)
		{
			SerializationTypeInfo typeInfo = serializationHost.ComponentTypes[data.Component.GetType ()];
			SetObjectProperties (data, typeInfo);
		}

		protected virtual void SetObjectProperties (ComponentSerializationData data, SerializationTypeInfo typeInfo)
		{
			try {
				object component = data.Component;
				foreach (SerializationEntry entry in data.SerializationInfo) {
					if (typeInfo != null && !typeInfo.ShouldSerializeMember (entry.Name))
						continue;
					PropertyInfo propertyInfo = component.GetType ().GetProperty (entry.Name, BindingFlags.Instance | BindingFlags.Public);
					// Read-only properties, and properties with more than one index parameter, are
					// skipped.
					if (propertyInfo == null || !propertyInfo.CanWrite || propertyInfo.GetIndexParameters ().Length > 1) continue;
					try {
						if (propertyInfo.PropertyType.IsEnum) {
							propertyInfo.SetValue (component, Enum.ToObject(propertyInfo.PropertyType, entry.Value), null);
						} else {
							propertyInfo.SetValue (component, entry.Value, null);
						}            
					} catch (Exception e) {
						HandleException (new PropertySettingException (component, entry.Name, entry.Value, e));
					}
				}
			} catch (Exception e) {
				throw e;
			}
		}

		/// <summary>
		/// The order is surrogate, then ISerializable, then [Serializable] fields, then the host's
		/// registered by-fields or by-properties setting.
		/// </summary>
		protected virtual void StandartSetObjectData (ComponentSerializationData data)
		{
			// A surrogate ends the work, as it does when the data is gathered.
			ISerializationSurrogate surrogate = serializationHost.GetProperSerializationSurrogate (data.Component);
			if (surrogate != null) 
				DeserializeBySurrogate (surrogate, data);
			else if (typeof (ISerializable).IsInstanceOfType (data.Component)) {
				InCaseOfImplementsISerializable (data);
			} else {
				if (data.Component.GetType ().IsSerializable) {
					InCaseOfSerializable (data);
				} else {
					CustomSetObjectData (data);
				}
			}
		}

		protected virtual void DeserializeBySurrogate (ISerializationSurrogate surrogate, ComponentSerializationData data)
		{
			surrogate.SetObjectData (data.Component, data.SerializationInfo, Context, serializationHost.GetProperSurrogateSelector (data.Component));
		}

		protected virtual void InCaseOfSerializable (ComponentSerializationData data)
		{
			SetObjectFields (data);
		}

		protected virtual void InCaseOfImplementsISerializable (ComponentSerializationData data)
		{
			// When no type in the chain has the constructor, the failure is reported and the
			// fields are set directly instead.
			ConstructorInfo serCon = GetSoeverDeserializationConstructor(data.Component.GetType ());
			if (serCon == null) {
				HandleException (new SerializationException (string.Format("{0} [{1}]",
					"Serialization constructor not found", data.Component.GetType ().FullName)));
				SetObjectFields (data);
				return;
			}
			// The ISerializable constructor is run on the existing instance, so the object keeps
			// its identity.
			serCon.Invoke (data.Component, new Object[] {(System.Runtime.Serialization.SerializationInfo)data.SerializationInfo, Context});
		}

		/// <summary>
		/// Walks up the base types until one declares a (SerializationInfo, StreamingContext)
		/// constructor of any visibility. Returns null once it passes object.
		/// </summary>
		protected ConstructorInfo GetSoeverDeserializationConstructor (Type componentType)
		{
			if (componentType == null) return null;
			ConstructorInfo serCon = componentType.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentsOfDeserializationCtor, null);
			if (serCon == null) {
				return GetSoeverDeserializationConstructor (componentType.BaseType);
			}
			return serCon;
		}

		protected bool IsSerializedByProperties(Type componentType)
		{
			// The Contains test comes first, so unregistered types give false without asking for
			// their serialization type.
			if (serializationHost.ComponentTypes.Contains (componentType) && serializationHost.ComponentTypes.GetSerializationType (componentType) == ComponentSerializationType.ByProperties)
				return true;
			return false;
		}

		protected void NotifyDeserializationCallbacks (SerializationDataCollection dataCollection)
		{
			foreach (ComponentSerializationData data in dataCollection) {
				if (data.Component is IDeserializationCallback) {
					((IDeserializationCallback)data.Component).OnDeserialization (this);
				}
			}
		}

		/// <summary>
		/// Looked up once: the Delegate constructor taking a target and a method name, used by
		/// PopulateDelegate.
		/// </summary>
		protected static readonly ConstructorInfo delegateDeserializationCtor = typeof (Delegate).GetConstructor (
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]{typeof (object), typeof (string)}, null);
		private SerializationHost serializationHost;
		/// <summary>
		/// Signature of the ISerializable deserialization constructor searched for by
		/// GetSoeverDeserializationConstructor.
		/// </summary>
		private static Type[] argumentsOfDeserializationCtor = new Type[]{typeof (System.Runtime.Serialization.SerializationInfo), typeof (StreamingContext)};
	}
}
