/*
 * Event data for ComponentInfoCollector.Enclosing: the owning record, the name of the entry that
 * references the candidate, and the candidate record. It carries no answer; handlers decide by
 * setting CanEnclose on the collector passed as sender.
 */
using System;

namespace Special.CommonClasses.Serialization.XmlSerialization
{
	#region EnclosingEventArgs
	public class EnclosingArgs:EventArgs
	{
		private ComponentInfo ownerComponentInfo;

		private string memberName;

		private ComponentInfo memberInfo;

		public EnclosingArgs(ComponentInfo ownerComponentInfo, string memberName, ComponentInfo memberInfo)
		{
			this.ownerComponentInfo = ownerComponentInfo;
			this.memberName = memberName;
			this.memberInfo = memberInfo;
		}

		public ComponentInfo OwnerComponentInfo
		{
			get{return ownerComponentInfo;}
		}

		public string MemberName
		{
			get{return memberName;}
		}

		public ComponentInfo MemberInfo
		{
			get{return memberInfo;}
		}
	}

	public delegate void EnclosingEventHandler(object sender, EnclosingArgs e);
	#endregion EnclosingEventArgs
}
