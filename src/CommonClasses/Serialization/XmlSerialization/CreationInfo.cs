/*
 * Pairs a component type with constructor parameter types and, by position, the names of the
 * entries whose values become the arguments; ObjectGraphInfoPopulator finds the constructor by the
 * types and reads each argument from the SerializationInfo by name and type.
 */
using System;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region CreationInfo
	/// <summary>
	/// Aggregates information necessary to create a component instance via constructor.
	/// </summary>
	public class CreationInfo
	{
		private Type componentType;

		private Type[] ctorArgTypes;

		private string[] ctorArgNames;

		public CreationInfo(Type componentType, Type[] ctorArgTypes, string[] ctorArgNames)
		{
			this.componentType = componentType;
			this.ctorArgTypes = ctorArgTypes;
			this.ctorArgNames = ctorArgNames;
		}

		public Type ComponentType
		{
			get{return componentType;}
		}

		public Type[] CtorArgTypes
		{
			get{return ctorArgTypes;}
		}

		public string[] CtorArgNames
		{
			get{return ctorArgNames;}
		}
	}
	#endregion CreationInfo
}
