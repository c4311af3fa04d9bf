/*
 * Describes an event whose handlers are attached and detached by the target object itself. The
 * constructor requires the declaring type to implement IEventValueProvider, and each add or remove
 * checks the target and then hands the call to that target's provider methods together with this
 * description.
 */
using System;
using System.Reflection;

namespace Special.DataServices
{
	/// <summary>
	/// Represents an event that can be processed via <see cref="IEventValueProvider"/> interface implemented by declaring type.
	/// </summary>
	public class NestedEventInfo : RuntimeEventInfo
	{
		public NestedEventInfo(Type declaringType, string name, Attribute[] attributes) : base(declaringType, name, attributes)
		{
			if (!typeof(IEventValueProvider).IsAssignableFrom(declaringType))
			{
				throw new ArgumentException(
					String.Format("Property declaring type '{0}' should implement Special.DataServices.ProvidedPropertyInfo interface.",
					declaringType));
			}
		}
		public NestedEventInfo(Type declaringType, string name) : this(declaringType, name, null)
		{
		}

		#region Validation
		protected virtual void ValidateTarget(object target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			// Accepts the declaring type or any subtype; since that type implements the interface,
			// the cast in the callers yields a provider.
			if (!DeclaringType.IsAssignableFrom(target.GetType()))
			{
				throw new ArgumentException(
					String.Format("reflected object should be of {0} type.", DeclaringType),
					"target");
			}
		}

		public override void AddEventHandler(object target, Delegate handler)
		{
			ValidateTarget(target);
			(target as IEventValueProvider).AddEventHandler(this, target, handler);
		}

		public override void RemoveEventHandler(object target, Delegate handler)
		{
			ValidateTarget(target);
			(target as IEventValueProvider).RemoveEventHandler(this, target, handler);
		}
		#endregion
	}
}
