/*
 * Holds the records of a described object graph, optionally with lookup tables by ID and by
 * object; only the records are serialized, not the tables.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region GraphInfo
	[Serializable()]
	public class ObjectGraphInfo
	{
		private ComponentInfoCollection componentInfos;

		[NonSerialized()]
		private IDictionary idToComponentInfo;

		[NonSerialized()]
		private IDictionary objectToComponentInfo;

		/// <summary>
		/// Leaves both tables null, so the lookups below use their fallbacks.
		/// </summary>
		public ObjectGraphInfo()
		{
			componentInfos = new ComponentInfoCollection();
		}

		public ObjectGraphInfo(ComponentInfoCollection componentInfos, IDictionary idToComponentInfo, IDictionary objectToComponentInfo)
		{
			this.componentInfos = componentInfos;
			this.idToComponentInfo = idToComponentInfo;
			this.objectToComponentInfo = objectToComponentInfo;
		}

		public ObjectGraphInfo(ComponentInfoCollection componentInfos, IDictionary idToComponentInfo):
			this(componentInfos,idToComponentInfo,null)
		{
		}

		public ComponentInfoCollection ComponentInfos
		{
			get{return componentInfos;}
		}

		public ComponentInfo GetComponentInfoById(int id)
		{
			if(idToComponentInfo != null)
			{
				// With a Hashtable, a missing ID gives null; the list is not searched in that
				// case.
				return idToComponentInfo[id] as ComponentInfo;
			}
			// Without a table, only the records listed at top level are searched, not ones
			// reachable only through entries.
			foreach(ComponentInfo info in componentInfos)
			{
				if(info.ID == id)
					return info;
			}
			return null;
		}

		public ComponentInfo GetComponentInfoByObject(object obj)
		{
			if(objectToComponentInfo != null)
			{
				return objectToComponentInfo[obj] as ComponentInfo;
			}
			// Without a table no lookup by object is possible.
			return null;
		}
	}
	#endregion ObjectGraphInfo
}
