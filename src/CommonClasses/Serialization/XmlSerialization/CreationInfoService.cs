/*
 * Keeps CreationInfo records keyed by component type; GetInfo prefers an exact registration and
 * otherwise returns what the base collection's SearchForService finds, or null when that is not a
 * CreationInfo.
 */
using System;
using Special.DataServices;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region CreationInfoService
	public class CreationInfoService : ServiceCollection
	{
		public CreationInfoService()
		{
		}

		public void AddInfo(CreationInfo creationInfo)
		{
			Services.Add(creationInfo, creationInfo.ComponentType);
		}

		public CreationInfo GetInfo(Type componentType)
		{
			if(ContainsDirectFor(componentType))
			{
				return Services[componentType] as CreationInfo;
			}
			return SearchForService(componentType) as CreationInfo;
		}
	}
	#endregion CreationInfoService
}
