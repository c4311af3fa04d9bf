/*
 * Turns an object graph into ComponentInfo records and can then nest those records inside one
 * another. CollectComponentInfos gets per-object data from the info collector, and
 * ConvertToComponentInfos makes one record per distinct component. Primitive-like values are
 * stored inline and all other values as ID references; the records are then sorted by ID and each
 * record's entries by name. EncloseComponents is a separate pass over such a graph: it links each
 * reference entry to its target record when that target has not been claimed yet, so only
 * unclaimed records stay at top level. Both passes share the two lookup tables and rebuild them at
 * their start.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region ComponentInfoCollector
	public class ComponentInfoCollector
	{
		/// <summary>
		/// Source of the raw per-object data; SerializationHost and IsCollectFromList read their
		/// host through it, so assigning SerializationInfoCollector changes both.
		/// </summary>
		private SerializationInfoCollector infoCollector;

		/// <summary>
		/// Collection being filled by the current ConvertToComponentInfos call; the Added and
		/// Removed handlers are attached to it only while the conversion loop runs.
		/// </summary>
		protected ComponentInfoCollection componentInfos;

		/// <summary>
		/// Component object to its ComponentInfo; during conversion it doubles as the set of
		/// components already converted, so a component listed twice in the data yields one record.
		/// </summary>
		protected Hashtable componentToInfo;

		/// <summary>
		/// Record ID to ComponentInfo; after EncloseComponents it holds every record reached,
		/// top-level and nested, and so marks which records are already claimed.
		/// </summary>
		protected Hashtable idToComponentInfo;

		/// <summary>
		/// Records and reference entries get their IDs from this one generator, and the populator
		/// resolves a reference by looking its ID up among the records.
		/// </summary>
		protected ObjectIDGenerator idGenerator;

		/// <summary>
		/// Graph passed to EncloseComponents; TryToEnclose resolves reference IDs against it, not
		/// against the tables being rebuilt.
		/// </summary>
		protected ObjectGraphInfo sourceGraphInfo;

		/// <summary>
		/// Top-level records of the enclosed graph, kept in source order.
		/// </summary>
		protected ComponentInfoCollection enclosedInfos;

		/// <summary>
		/// Answer slot for GetCanEnclose: it is reset before Enclosing fires and read back
		/// afterwards, so a handler decides by assigning CanEnclose on the sender.
		/// </summary>
		private bool canEnclose = true;

		public ComponentInfoCollector()
		{
			// By default, data is collected by properties through an AdvancedInfoCollector.
			SerializationHost host = new SerializationHost(ComponentSerializationType.ByProperties);
			infoCollector = new AdvancedInfoCollector(host);
		}

		public SerializationInfoCollector SerializationInfoCollector
		{
			get{return infoCollector;}
			set{infoCollector = value;}
		}

		public SerializationHost SerializationHost
		{
			get{return infoCollector.SerializationHost;}
		}

		public virtual ObjectGraphInfo GetObjectGraphInfo(object root)
		{
			ComponentInfoCollection col = CollectComponentInfos(root);
			// These are the tables filled during conversion, so the returned graph can find
			// records by ID or by component object.
			return new ObjectGraphInfo(col, idToComponentInfo, componentToInfo);
		}

		public virtual ComponentInfoCollection CollectComponentInfos(object root)
		{
			// A fresh collection per call; ConvertToComponentInfos points the field of the same
			// name at it.
			ComponentInfoCollection componentInfos = new ComponentInfoCollection();
			SerializationDataCollection data = infoCollector.CollectObjectData(root);
			ConvertToComponentInfos(data, componentInfos);
			return componentInfos;
		}

		public virtual void ConvertToComponentInfos(SerializationDataCollection data, ComponentInfoCollection componentInfos)
		{
			// All lookup state is reset, so IDs and tables describe only this data set.
			idGenerator = new ObjectIDGenerator();
			componentToInfo = new Hashtable();
			idToComponentInfo = new Hashtable();
			this.componentInfos = componentInfos;
			// While these handlers are attached, every Add also records the info in both tables,
			// which the duplicate check in the loop depends on.
			this.componentInfos.Added += new ComponentInfoCollectionEventHandler(componentInfos_Added);
			this.componentInfos.Removed += new ComponentInfoCollectionEventHandler(componentInfos_Removed);
			foreach(ComponentSerializationData csd in data)
			{
				if(componentToInfo.ContainsKey(csd.Component))
					continue;
				if(csd is ArraySerializationData)
				{
					ArraySerializationData asd = csd as ArraySerializationData;
					// For arrays the stored type string is the element type, not the array type;
					// the populator passes it to Array.CreateInstance along with Lengths.
					ArrayInfo arrInfo = new ArrayInfo(asd.Array, asd.Lengths, GetTypeString(asd.ElementType), idGenerator.GetID(csd.Component));
					this.componentInfos.Add(arrInfo);
					CollectArrayElements(asd, arrInfo);
				}
				else
				{
					ComponentInfo cInfo = new ComponentInfo(csd.Component, GetTypeString(csd.Component.GetType()), idGenerator.GetID(csd.Component));
					this.componentInfos.Add(cInfo);
					// Plain collections are stored as their elements instead of the entries of
					// their SerializationInfo.
					if(IsCollectFromList(csd.Component))
					{
						CollectListElements(csd,cInfo);
					}
					else
					{
						CollectEntries(csd, cInfo);
					}
				}
				
			}
			this.componentInfos.Added -= new ComponentInfoCollectionEventHandler(componentInfos_Added);
			this.componentInfos.Removed -= new ComponentInfoCollectionEventHandler(componentInfos_Removed);
			// Records end up in ascending ID order, whatever order the collector produced them in.
			this.componentInfos.Sort(GetComponentInfoComparer());
			foreach(ComponentInfo ci in this.componentInfos)
			{
				// Each record's entries are then sorted by name; the iterator also visits records
				// already linked from reference entries.
				ComponentInfoIterator iterator = new ComponentInfoIterator(ci, new ComponentSortOperation());
				iterator.Iterate();
			}
		}

		protected virtual IComparer GetComponentInfoComparer()
		{
			return new ComponentInfoComparer(this);
		}

		protected virtual bool IsCollectFromList(object component)
		{
			if(component == null)
				return false;
			// A collection is read element by element only when it is not ISerializable and the
			// host has no surrogate for it; any other collection keeps its own serialization data.
			if(component is IList || component is ICollection)
			{
				if(!(component is ISerializable) && infoCollector.SerializationHost.GetProperSerializationSurrogate(component)==null)
				{
					return true;
				}
			}
			return false;
		}

		protected virtual void CollectArrayElements(ArraySerializationData arrayData, ComponentInfo componentInfo)
		{
			string name = "ArrayElement";
			int index = 0;
			foreach(object o in arrayData.Array)
			{
				// Entries are named ArrayElement_0_, ArrayElement_1_ and so on; foreach over a
				// multidimensional array runs with the last index changing fastest, the order
				// PopulateArray writes them back in.
				AddComponentEntry(componentInfo, o, name+'_'+index.ToString()+'_');
				index++;
			}
		}

		protected virtual void CollectEntries(ComponentSerializationData componentData, ComponentInfo componentInfo)
		{
			SerializationEntry entry;
			SerializationInfoEnumerator enumerator = componentData.SerializationInfo.GetEnumerator();
			while(enumerator.MoveNext())
			{
				entry = enumerator.Current;
				AddComponentEntry(componentInfo, entry.Value, entry.Name);
			}
		}

		protected virtual void CollectListElements(ComponentSerializationData componentData, ComponentInfo componentInfo)
		{
			// A component that is not an ICollection gets no entries.
			ICollection collection = componentData.Component as ICollection;
			if(collection == null)
				return;
			string name = "CollectionElement";
			int index = 0;
			foreach(object o in collection)
			{
				// Entries are named CollectionElement_0_, CollectionElement_1_ and so on, in
				// enumeration order.
				AddComponentEntry(componentInfo, o, name+'_'+index.ToString()+'_');
				index++;
			}
		}

		protected virtual void AddComponentEntry(ComponentInfo componentInfo, object entry, string name)
		{
			// Null counts as primitive, so a null member becomes a value entry rather than a
			// reference.
			if(IsPrimitive(entry))
			{
				componentInfo.Entries.Add(new ValueEntryInfo(name, entry));
				return;
			}
			// Any other value becomes a reference holding the generator's ID for it; the target's
			// data lives only in the record carrying that ID.
			ObjectReference objectReference = new ObjectReference(idGenerator.GetID(entry));
			ReferenceEntryInfo refEntryInfo = new ReferenceEntryInfo(name, objectReference);
			componentInfo.Entries.Add(refEntryInfo);
		}

		public bool CanEnclose
		{
			get{return canEnclose;}
			set{canEnclose = value;}
		}

		public event EnclosingEventHandler Enclosing;

		/// <summary>
		/// Records are visited in source order, and the first owner to reach a record claims it.
		/// Example: A (ID 1) and C (ID 3) both reference B (ID 2); A is processed first, so B is
		/// nested under A and registered; the loop then skips B, and C's entry stays a plain
		/// reference because B is already registered.
		/// </summary>
		public virtual ObjectGraphInfo EncloseComponents(ObjectGraphInfo objectGraphInfo)
		{
			idToComponentInfo = new Hashtable();
			componentToInfo = new Hashtable();
			sourceGraphInfo = objectGraphInfo;
			enclosedInfos = new ComponentInfoCollection();
			foreach(ComponentInfo ci in objectGraphInfo.ComponentInfos)
			{
				if(idToComponentInfo.ContainsKey(ci.ID))
					continue;
				enclosedInfos.Add(ci);
				EncloseEntries(ci);
			}
			return new ObjectGraphInfo(enclosedInfos, idToComponentInfo, componentToInfo);
		}

		protected virtual void EncloseEntries(ComponentInfo componentInfo)
		{
			// The record is registered before its entries are walked, so a reference back to it,
			// as in a cycle, finds it claimed and does not nest it again.
			idToComponentInfo[componentInfo.ID] = componentInfo;
			if(componentInfo.Component != null)
			{
				componentToInfo[componentInfo.Component] = componentInfo;
			}
			foreach(ObjectEntryInfo o in componentInfo.Entries)
			{
				ReferenceEntryInfo refInfo = o as ReferenceEntryInfo;
				if(refInfo != null)
				{
					TryToEnclose(componentInfo, o.Name, refInfo);
				}
			}
		}

		protected virtual void TryToEnclose(ComponentInfo ownerInfo, string innerName, ReferenceEntryInfo innerInfo)
		{
			ComponentInfo nestedInfo = sourceGraphInfo.GetComponentInfoById(innerInfo.Value.ID);
			if(GetCanEnclose(ownerInfo, innerName, nestedInfo))
			{
				innerInfo.ComponentInfo = nestedInfo;
				idToComponentInfo[nestedInfo.ID] = nestedInfo;
				EncloseEntries(nestedInfo);
			}
		}

		protected virtual bool GetCanEnclose(ComponentInfo componentInfo, string nestedName, ComponentInfo nested)
		{
			// Boxed value types are nested wherever they are referenced, even when already
			// claimed, and Enclosing is not raised for them.
			if(nested.Component is ValueType)
				return true;
			// By default the answer is whether the record is still unclaimed; Enclosing handlers
			// may overwrite CanEnclose, and whatever value they leave is returned.
			CanEnclose = !idToComponentInfo.ContainsKey(nested.ID);
			if(Enclosing!=null)
				Enclosing(this,new EnclosingArgs(componentInfo, nestedName, nested));
			return CanEnclose;
		}

		protected virtual string GetTypeString(Type type)
		{
			// Type names come from the host's TypeProvider.
			return this.SerializationHost.TypeProvider.GetTypeName(type);
		}

		protected bool IsPrimitive(object component)
		{
			if(component == null)
				return true;
			Type t = component.GetType();
			// decimal and DateTime are not queued by the info collector either, so they stay inline.
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime))
				return true;
			return false;
		}

		private void componentInfos_Added(object sender, ComponentInfoCollectionEventArgs e)
		{
			componentToInfo[e.ComponentInfo.Component] = e.ComponentInfo;
			idToComponentInfo[e.ComponentInfo.ID] = e.ComponentInfo;
		}

		private void componentInfos_Removed(object sender, ComponentInfoCollectionEventArgs e)
		{
			if(componentToInfo.ContainsKey(e.ComponentInfo.Component))
			{
				componentToInfo.Remove(e.ComponentInfo.Component);
			}
			if(idToComponentInfo.ContainsKey(e.ComponentInfo.ID))
			{
				idToComponentInfo.Remove(e.ComponentInfo.ID);
			}
		}

		#region ComponentSortOperation
		/// <summary>
		/// Operation that sorts the entries of each record the iterator visits; entry visits do
		/// nothing.
		/// </summary>
		protected class ComponentSortOperation : ComponentInfoOperation
		{
			private IComparer entryComparer;

			public ComponentSortOperation()
			{
				entryComparer = new ObjectEntryComparer();
			}

			public override void DoOperation(ComponentInfo componentInfo, ComponentPath parentPath)
			{
				componentInfo.Entries.Sort(entryComparer);
			}

			public override void DoOperation(ObjectEntryInfo objectEntryInfo, ComponentPath entryPath)
			{
			}

			#region ObjectEntryComparer
			/// <summary>
			/// Orders entries by Name with string.Compare, which is culture-sensitive; a null
			/// argument throws ArgumentException and a non-entry argument fails the cast.
			/// </summary>
			protected class ObjectEntryComparer : IComparer
			{
				public ObjectEntryComparer()
				{
				}

				public int Compare(object x, object y)
				{
					ObjectEntryInfo xInfo = (ObjectEntryInfo)x;
					ObjectEntryInfo yInfo = (ObjectEntryInfo)y;
					if(xInfo == null || yInfo == null)
						throw new ArgumentException();
					return string.Compare(xInfo.Name, yInfo.Name);
				}
			}
			#endregion ObjectEntryComparer
		}
		#endregion ComponentSortOperation

		#region ComponentInfoComparer
		/// <summary>
		/// Orders records by ascending ID by subtracting the IDs; a null record throws
		/// ArgumentException.
		/// </summary>
		protected class ComponentInfoComparer : IComparer
		{
			protected ComponentInfoCollector collector;

			public ComponentInfoComparer(ComponentInfoCollector collector)
			{
				this.collector = collector;
			}

			public virtual int Compare(object x, object y)
			{
				ComponentInfo xi = (ComponentInfo)x;
				ComponentInfo yi = (ComponentInfo)y;
				if(xi == null || yi == null)
					throw new ArgumentException();
				return xi.ID-yi.ID;
			}
		}
		#endregion ComponentInfoComparer
	}
	#endregion ComponentInfoCollector
}
