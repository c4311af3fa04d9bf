using System;

namespace Special.DataServices
{
	/// <summary>
	/// Maps target types to services. A service registered for a base type or an interface also
	/// serves the types derived from it.
	/// </summary>
	public interface IServiceCollection
	{
		void Add( object service, Type targetType );
		void Remove( object service );
		void RemoveFor( Type targetType );
		bool Contains( object service );
		bool ContainsFor( object client );
		object this[Type targetType] { get; set; }
		object this[object client] { get; }
	}
}
