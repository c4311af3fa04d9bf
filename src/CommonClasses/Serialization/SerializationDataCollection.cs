using System;
using System.Collections;
using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Specifies the usage of a collection object
	/// created for using in serialization operations
	/// </summary>
	public enum DataCollectionUsage
	{
		ForSerialization,
		ForDeserialization
	}

	/// <summary>
	/// Represents a collection of ComponentSerializationData
	/// </summary>
	public class SerializationDataCollection : TypedCollection
	{
		private DataCollectionUsage usage;
		/// <summary>
		/// The cache exists only for ForSerialization. Otherwise it stays null, and lookups scan
		/// the list instead.
		/// </summary>
		private Hashtable objectsCache;
		
		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		/// <param name="usage"></param>
		public SerializationDataCollection(DataCollectionUsage usage)
		{
			this.usage = usage;
			// The cache maps each component to its data. Add and Remove keep it in step with the
			// list.
			if (usage == DataCollectionUsage.ForSerialization)
				objectsCache = new Hashtable();
		}

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		public SerializationDataCollection() : this(DataCollectionUsage.ForSerialization)
		{
		}

		/// <summary>
		/// Gets the type of allowed data in a collection
		/// </summary>
		protected override Type ItemType
		{
			get {return typeof(ComponentSerializationData);}
		}

		/// <summary>
		/// Adds a ComponentSerializationData object
		/// to the end of the collection
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public int Add(ComponentSerializationData data)
		{
			int i = List.Add(data);
			// Hashtable.Add throws for a null or repeated component. So in serialization mode each
			// component can have only one entry.
			if (usage == DataCollectionUsage.ForSerialization)
				objectsCache.Add(data.Component, data);
			return i;
		}

		/// <summary>
		/// Removes a ComponentSerializationData object from the collection
		/// </summary>
		/// <param name="data"></param>
		public void Remove(ComponentSerializationData data)
		{
			List.Remove(data);
			// The component key is removed along with the list item, so Contains(object) and the
			// indexer stop finding it.
			if (usage == DataCollectionUsage.ForSerialization)
				objectsCache.Remove(data.Component);
		}

		/// <summary>
		/// Determines whether a collection contains the specified object
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool Contains(ComponentSerializationData data)
		{
			// This matches the data object itself, not its component.
			return List.Contains(data);
		}

		/// <summary>
		/// Determines whether a collection contains the object
		/// for which a ComponentSerializationData was created
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public bool Contains(object component)
		{
			// Serialization mode uses the component's Equals and GetHashCode. Deserialization mode
			// compares by reference in the indexer scan.
			if (usage == DataCollectionUsage.ForSerialization)
				return objectsCache.Contains(component);
			return this[component] != null;
		}

		/// <summary>
		/// Determines the index of given object
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public int IndexOf(ComponentSerializationData data)
		{
			return List.IndexOf(data);
		}

		/// <summary>
		/// Determines the index of a ComponentSerializationData
		/// object for which the specified objected was created
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public int IndexOf(object component)
		{
			// Returns -1 when no data exists for the component, because the lookup then yields
			// null.
			return List.IndexOf(this[component]);
		}

		/// <summary>
		/// Gets a ComponentSerializationData object
		/// by its index
		/// </summary>
		public ComponentSerializationData this[int index]
		{
			// The as cast returns null rather than throwing for a non-matching item.
			get {return List[index] as ComponentSerializationData;}
			set
			{
				// The cache follows the replaced entry, as it does in Add and Remove.
				ComponentSerializationData old = this[index];
				List[index] = value;
				if (usage == DataCollectionUsage.ForSerialization)
				{
					objectsCache.Remove(old.Component);
					objectsCache.Add(value.Component, value);
				}
			}
		}

		/// <summary>
		/// Gets the ComponentSerializationData object
		/// for which the given object was created
		/// </summary>
		public ComponentSerializationData this[object component]
		{
			get
			{
				if (usage == DataCollectionUsage.ForSerialization)
					return objectsCache[component] as ComponentSerializationData;
				// This is a linear scan with reference comparison, and the first match wins.
				foreach (ComponentSerializationData data in this)
				{
					if (data.Component == component)
						return data;
				}
				return null;
			}
		}
	}
}
