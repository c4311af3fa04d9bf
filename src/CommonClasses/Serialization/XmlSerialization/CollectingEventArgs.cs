/*
 * Carries the object being collected, the member about to be read and that member's type to
 * CollectingProperty handlers. AdvancedInfoCollector passes a property and its PropertyType.
 */
using System;
using System.Reflection;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	public class CollectingEventArgs : EventArgs
	{
		private object component;
		private MemberInfo member;
		private Type memberType;

		public CollectingEventArgs(object component, MemberInfo member, Type memberType)
		{
			this.component = component;
			this.member = member;
			this.memberType = memberType;
		}

		public object Component {get {return component;}}
		public MemberInfo Member {get {return member;}}
		public Type MemberType {get {return memberType;}}
	}

	public delegate void CollectingHandler(object sender, CollectingEventArgs e);
}
