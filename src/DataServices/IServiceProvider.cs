using System;

namespace Special.DataServices
{
	/// <summary>
	/// Gives the service for a target type, or null. A ServiceCollection asks it first.
	/// </summary>
	public interface IServiceProvider
	{
		object GetServiceFor( Type targetType );
	}
}
