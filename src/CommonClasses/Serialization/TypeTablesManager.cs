/*
 * Keeps type member tables grouped by type name and numbers each added table. A table can then be
 * found by its id, or listed together with the others of the same name.
 */
using System;
using System.Collections;
using Special.Collections;

namespace Special.CommonClasses.Serialization
{
	/// <summary>
	/// Manages tables that describes types
	/// </summary>
	public class TypeTablesManager
	{
		private Hashtable hashtable = new Hashtable();
		/// <summary>
		/// Ids start at 1 and are not reused after Remove, so the 0 returned by GetTableId always
		/// means an unknown table.
		/// </summary>
		private int nextId = 1;
		private Bijection tableToId = new Bijection();

		public TypeTablesManager()
		{
		}

		public void Add(TypeMembersTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			TypeMembersTableCollection tables = hashtable[table.TypeName] as TypeMembersTableCollection;
			if (tables == null)
			{
				tables = new TypeMembersTableCollection();
				hashtable.Add(table.TypeName, tables);
			}
			tables.Add(table);
			tableToId.Add(table, nextId++);
		}

		public void Remove(TypeMembersTable table)
		{
			if (table == null)
				return;

			TypeMembersTableCollection tables = hashtable[table.TypeName] as TypeMembersTableCollection;
			if (tables == null)
				return;
			// The per-name collection stays in place even when it becomes empty.
			tables.Remove(table);
			tableToId.Remove(table);
		}

		public int GetTableId(TypeMembersTable table)
		{
			if (tableToId.Contains(table))
				return (int)tableToId[table];
			return 0;
		}

		/// <summary>
		/// Gets the table via the specified ID.
		/// </summary>
		public TypeMembersTable this[int tableId]
		{
			get {return tableToId[tableId] as TypeMembersTable;}
		}

		/// <summary>
		/// Gets all tables of the specified type name.
		/// </summary>
		public TypeMembersTableCollection this[string typeName]
		{
			// Returns null when no table was ever added under this name.
			get {return hashtable[typeName] as TypeMembersTableCollection;}
		}
	}
}
