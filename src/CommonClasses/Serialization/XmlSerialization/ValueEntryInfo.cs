namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;

	/// <summary>
	/// Class to hold the serialized member of simple data type
	/// </summary>
	[Serializable]
	public class ValueEntryInfo : ObjectEntryInfo {
		/// <summary>
		/// Holds the already parsed value. Null here matches the XML Value "null".
		/// </summary>
		private object val;

		public ValueEntryInfo() {
		}

		public ValueEntryInfo( string name, object value ) : base( name ) {
			this.val = value;
		}

		public object Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}
	}
}
