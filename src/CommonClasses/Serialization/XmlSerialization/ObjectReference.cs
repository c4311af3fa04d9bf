namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;

	/// <summary>
	/// Class to hold the reference to object in form XML serialization
	/// </summary>
	[Serializable]
	public class ObjectReference {
		/// <summary>
		/// Holds the ID of the referenced component record, as taken from the ID and RefID
		/// attributes.
		/// </summary>
		private int		id;

		public ObjectReference() {
		}

		public ObjectReference( int id ) {
			this.id = id;
		}

		public int ID {
			get {
				return this.id;
			}
			set {
				id = value;
			}
		}
	}
}
