using System;
using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Provides an automatic collection of TypeMembersTank objects.
	/// </summary>
	public class TypeMembersTableCollection : TypedCollection
	{
		public TypeMembersTableCollection()
		{
		}

		protected override Type ItemType
		{
			// Holds several tables for one type name, so different member layouts of the same type
			// can coexist.
			get {return typeof(TypeMembersTable);}
		}

		/// <summary>
		/// Adds the specified TypeMembersTable into the collection.
		/// </summary>
		/// <param name="item">The TypeMembersTable to add into collection.</param>
		/// <returns>The zero-based index of the added table.</returns>
		public int Add(TypeMembersTable item)
		{
			// No duplicate check is made, so the same table can be added twice.
			return List.Add(item);
		}

		/// <summary>
		/// Gets the specified table's index.
		/// </summary>
		/// <param name="item">The table to determine the index.</param>
		/// <returns>The zero-based index of the table.</returns>
		public int IndexOf(TypeMembersTable item)
		{
			// Returns -1 when the table is absent.
			return List.IndexOf(item);
		}

		/// <summary>
		/// Determines if the collectoin contains the specified table.
		/// </summary>
		/// <param name="item">The table to check.</param>
		/// <returns>True is collection contains table, otherwise false.</returns>
		public bool Contains(TypeMembersTable item)
		{
			return List.Contains(item);
		}

		/// <summary>
		/// Removes the specified table from collection.
		/// </summary>
		/// <param name="item">The table to remove.</param>
		public void Remove(TypeMembersTable item)
		{
			List.Remove(item);
		}

		public TypeMembersTable this[int index]
		{
			// The indexer is read-only. Use Remove and Add to change the contents.
			get {return List[index] as TypeMembersTable;}
		}
	}
}
