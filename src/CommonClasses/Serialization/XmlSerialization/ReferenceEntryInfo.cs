/*
 * Entry that points at another component by id and, once linked, holds that component's
 * ComponentInfo.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;

	/// <summary>
	/// Class to hold the entry of referenced object
	/// </summary>
	[Serializable]
	public class ReferenceEntryInfo : ObjectEntryInfo {
		private ObjectReference val;

		private ComponentInfo	componentInfo;

		public ReferenceEntryInfo() {
		}

		public ReferenceEntryInfo( string name, ObjectReference value ) : base( name ) {
			this.val = value;
		}

		public ObjectReference Value {
			get {
				return val;
			}
			set {
				val = value;
			}
		}

		public int	ID {
			get {
				return this.val.ID;
			}
		}

		public ComponentInfo ComponentInfo {
			get {
				return componentInfo;
			}
			// Setting a component also makes this entry its Owner, the link that
			// ObjectGraphServices climbs; setting null leaves the old component's Owner as it was.
			set {
				this.componentInfo = value;
				if ( componentInfo != null ) {
					this.componentInfo.Owner = this;
				}
			}
		}
	}
}
