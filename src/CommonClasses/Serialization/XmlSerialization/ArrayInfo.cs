/*
 * Holds one serialized component as an XML-friendly record: a type name and ID as XML attributes,
 * plus a collection of named entries. The live component and its owner are left out of both XML
 * and binary serialization. ArrayInfo adds the array's length in each dimension, and XmlInclude
 * lets XmlSerializer write it wherever a ComponentInfo is expected.
 */
using System;
using System.Xml.Serialization;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	[Serializable]
	[XmlInclude (typeof (ArrayInfo))]
	public class ComponentInfo
	{
		/// <summary>
		/// XmlSerializer needs this constructor; the other constructors chain to it, so Entries is
		/// never null.
		/// </summary>
		public ComponentInfo ()
		{
			this.entries = new ObjectEntryInfoCollection (this);
		}

		public ComponentInfo (string type, int id) : this ()
		{
			this.type = type;
			this.id = id;
		}

		public ComponentInfo (object component, string type, int id) : this ()
		{
			// Both arguments are required, unlike the (type, id) overload that XML reading uses.
			if (component == null)
				throw new ArgumentNullException ("component");
			if (type == null)
				throw new ArgumentNullException ("type");
			this.component = component;
			this.type = type;
			this.id = id;
		}

		[XmlIgnore]
		public object Component {
			get {return component;}
		}

		[XmlAttribute]
		public string Type {
			get {return type;}
			set {type = value;}
		}

		[XmlAttribute]
		public int ID {
			get {return id;}
			set {id = value;}
		}

		public ObjectEntryInfoCollection Entries {
			get {return entries;}
		}

		public ObjectEntryInfo GetObjectEntry (string name)
		{
			// Looks the entry up by name in the entry collection.
			return entries[name];
		}
    
		[NonSerialized] private object component;
		private string type;
		private int id;
		private ObjectEntryInfoCollection entries;
    
		[XmlIgnore]
		internal object Owner {
			get {return owner;}
			set {owner = value;}
		}

		[NonSerialized] protected object owner;
	}

	/// <summary>
	/// Represents an array in ComponentInfo instance form.
	/// Stores serialization info of an array a ComponentInfo instance would store.
	/// Additionaly array lengths in respective dimensions are recorded.
	/// </summary>
	[Serializable]
	public class ArrayInfo : ComponentInfo
	{
		public ArrayInfo ()
		{
		}

		public ArrayInfo (int length, string elementType, int id) : base (elementType, id)
		{
			// A single length becomes a one-dimension array, so 5 is stored as {5}.
			this.lengths = new int[]{length};
		}

		public ArrayInfo (int[] lengths, string elementType, int id) : base (elementType, id)
		{
			// The given array is kept as it is; changes the caller makes later show through
			// Lengths.
			this.lengths = lengths;
		}

		public ArrayInfo (System.Array array, int[] lengths, string elementType, int id) : base (array, elementType, id)
		{
			this.lengths = lengths;
		}

		public int[] Lengths {
			get {return lengths;}
			set {lengths = value;}
		}
	    
		private int[] lengths;
	}
}
