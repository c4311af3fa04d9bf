using System;
using System.Reflection;

namespace Special.DataServices
{
	/// <summary>
	/// Attaches and detaches handlers of events that are described at run time rather than
	/// compiled.
	/// </summary>
	public interface IEventValueProvider
	{
		void AddEventHandler( EventInfo eventInfo, object target, Delegate handler );
		void RemoveEventHandler( EventInfo eventInfo, object target, Delegate handler );
	}
}
