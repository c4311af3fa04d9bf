using System;
using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Specifies a collection of ISerializationFilter
	/// </summary>
	public class SerializationFilterCollection : TypedCollection
	{
		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		public SerializationFilterCollection()
		{}

		/// <summary>
		/// Gets the type of allowed data in this collection
		/// </summary>
		protected override Type ItemType
		{
			// Items are typed as the interface, so a SeralizationFilterManager can hold another
			// manager as one of its filters.
			get {return typeof(ISerializationFilter);}
		}

		/// <summary>
		/// Returns true if the collection contains the given
		/// ISerializationFilter
		/// </summary>
		/// <param name="serializationFilter"></param>
		/// <returns></returns>
		public bool Contains(ISerializationFilter serializationFilter)
		{
			return List.Contains(serializationFilter);
		}

		/// <summary>
		/// Removes the given ISerializationFilter from the collection
		/// </summary>
		/// <param name="serializationFilter"></param>
		public void Remove(ISerializationFilter serializationFilter)
		{
			List.Remove(serializationFilter);
		}

		/// <summary>
		/// Adds the ISerializationFilter to the end of the collection
		/// </summary>
		/// <param name="serializationFilter"></param>
		public void Add(ISerializationFilter serializationFilter)
		{
			// Duplicates are not rejected. Order of addition is the order in which
			// SeralizationFilterManager asks the filters.
			List.Add(serializationFilter);
		}

		/// <summary>
		/// Gets an instance of ISerializationFilter
		/// by its index
		/// </summary>
		public ISerializationFilter this[int index]
		{
			// The indexer is read-only, so replacing a filter means a Remove followed by an Add.
			get {return List[index] as ISerializationFilter;}
		}
	}
}
