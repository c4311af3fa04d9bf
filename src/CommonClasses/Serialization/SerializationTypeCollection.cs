/*
 * Decides how each component type is serialized and created. It looks for a registration by
 * walking up the base-type chain, then for a ComponentSerializationAttribute on the type, then
 * falls back to the default given to the constructor. GetCreationType builds on
 * GetSerializationType to resolve a Default creation type.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Special.CommonClasses.Serialization
{
	public class SerializationTypeCollection
	{
		private ComponentSerializationType defaultSerializationType;

		public SerializationTypeCollection(ComponentSerializationType defaultSerializationType)
		{
			this.defaultSerializationType = defaultSerializationType;
		}
		
		public SerializationTypeCollection() : this(ComponentSerializationType.ByFields)
		{}

		Hashtable typeToSerializationInfo = new Hashtable();

		public void Add(Type type)
		{
			// Hashtable.Add throws if the exact type is already registered, so each type can be
			// added only once.
			typeToSerializationInfo.Add(type, new SerializationTypeInfo(type));
		}

		public void Add(Type type, ComponentSerializationType serializationType)
		{
			typeToSerializationInfo.Add(type, new SerializationTypeInfo(type, serializationType));
		}

		public void Add(SerializationTypeInfo info)
		{
			typeToSerializationInfo.Add(info.Type, info);
		}

		public bool Contains(Type type)
		{
			if (type == null)
				return false;
			if (typeToSerializationInfo.Contains(type))
				return true;
			// Recursion ends at a type whose BaseType is null, such as object.
			return this.Contains(type.BaseType);
		}

		public void Remove(SerializationTypeInfo typeInfo)
		{
			if (typeInfo == null)
				throw new ArgumentNullException("typeInfo");
			// The lookup may resolve to a base type's entry, so the entry is removed only when the
			// stored info matches the one given.
			if (typeInfo.Equals(this[typeInfo.Type]))
				this.typeToSerializationInfo.Remove(typeInfo.Type);
		}

		public void Remove(Type type)
		{
			this.typeToSerializationInfo.Remove(type);
		}

		public SerializationTypeInfo this[Type type]
		{
			get
			{
				if (type == null)
					return null;
				if (this.typeToSerializationInfo.ContainsKey(type))
					return typeToSerializationInfo[type] as SerializationTypeInfo;
				return this[type.BaseType];
			}
		}

		public ComponentSerializationType GetSerializationType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			
			// A registration on a base class takes precedence over an attribute placed on the
			// derived type itself.
			SerializationTypeInfo info = this[type];
			if (info != null)
				return info.SerializationType;
			
			ComponentSerializationAttribute serAttribute = 
				(ComponentSerializationAttribute)Attribute.GetCustomAttribute(
				type, typeof(ComponentSerializationAttribute));
			if (serAttribute == null)
				return defaultSerializationType;
			return serAttribute.SerializationType;
		}

		public ComponentCreationType GetCreationType(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			ComponentCreationType deserializationMethod = ComponentCreationType.Default;
			SerializationTypeInfo info = this[type];
			if (info != null)
				deserializationMethod = info.CreationType;

			// With no registration and no attribute, under the parameterless constructor, the type
			// resolves to ByFields and therefore to CreateUninitialized. Any other serialization
			// type gives CreateByConstructor.
			if (deserializationMethod == ComponentCreationType.Default)
				if (GetSerializationType(type) == ComponentSerializationType.ByFields)
					return ComponentCreationType.CreateUninitialized;
				else
					return ComponentCreationType.CreateByConstructor;

			return deserializationMethod;
		}
	}
}
