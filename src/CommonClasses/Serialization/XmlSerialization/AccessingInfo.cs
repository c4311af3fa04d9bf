/*
 * Pairs a root ComponentInfo with a ComponentPath, which the second constructor builds from path
 * elements, and carries a settable Target object; no argument is checked for null.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization
{
	using System;

	public class AccessingInfo
	{
		private ComponentInfo rootComponent;
		private ComponentPath componentPath;
		private Object target;

		public AccessingInfo(ComponentInfo rootComponent, ComponentPath componentPath)
		{
			this.rootComponent = rootComponent;
			this.componentPath = componentPath;
		}

		public AccessingInfo(ComponentInfo rootComponent, ObjectEntryInfoCollection pathElmnts)
		{
			this.rootComponent = rootComponent;
			this.componentPath = new ComponentPath(pathElmnts);
		}


		public ComponentInfo RootComponent
		{
			get
			{
				return this.rootComponent;
			}
		}

		public ComponentPath ComponentPath
		{
			get
			{
				return this.componentPath;
			}
		}

		/// <summary>
		/// Target starts as null and is the one member that can change after construction.
		/// </summary>
		public Object Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

	}
}
