/*
 * Describes an event bound to one provider object given at construction; adding or removing a
 * handler forwards to that provider along with this description and the target.
 */
using System;

namespace Special.DataServices
{
	/// <summary>
	/// Represents an event in <see cref="IEventValueProvider"/> object.
	/// </summary>
	public class ProvidedEventInfo : RuntimeEventInfo
	{
		private IEventValueProvider valueProvider;

		public ProvidedEventInfo(IEventValueProvider valueProvider, Type declaringType, string name, Attribute[] attributes) : base(declaringType, name, attributes)
		{
			if (valueProvider == null)
			{
				throw new ArgumentNullException("valueProvider");
			}
			this.valueProvider = valueProvider;
		}
		public ProvidedEventInfo(IEventValueProvider valueProvider, Type declaringType, string name) : this(valueProvider, declaringType, name, null)
		{
		}

		#region Add\Remove

		public override void AddEventHandler(object target, Delegate handler)
		{
			// The target is not checked here, unlike NestedEventInfo, and reaches the provider
			// exactly as passed.
			valueProvider.AddEventHandler(this, target, handler);
		}
		public override void RemoveEventHandler(object target, Delegate handler)
		{
			valueProvider.RemoveEventHandler(this, target, handler);
		}
		#endregion
	}
}
