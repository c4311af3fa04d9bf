namespace Special.CommonClasses.Serialization {
	using System;

	public partial class BinaryDeserializer {

		/// <summary>
		/// Reads a table that BinarySerializer.WriteTypeTable wrote after the record type: the type
		/// name, the count, then each member's name and type code. Tables get their ids in the order
		/// they are read, as when they were written.
		/// </summary>
		protected void ReadTypeDescription() {
			string typeName = reader.ReadString();
			int count = reader.ReadInt32();
			MembersTableEntry[] entries = new MembersTableEntry[ count ];

			for ( int i = 0; i < count; i ++ ) {
				string memberName = reader.ReadString();
				entries[ i ] = new MembersTableEntry( memberName, (TypeCode) reader.ReadInt32() );
			}

			typeTablesManager.Add( new TypeMembersTable( typeName, entries ) );
		}
	}
}
