/*
 * A ServiceCollection limited to IRuntimeTypeProvider services. The typed members forward to the
 * base collection's interface members through Services, so lookups get its interface and
 * base-class fallback. IsServiceValid drops any other object the service provider returns.
 */
using System;

namespace Special.DataServices
{
	public class RuntimeTypeProviderCollection : ServiceCollection
	{
		public RuntimeTypeProviderCollection( IServiceProvider serviceProvider ) :
			base( serviceProvider ) { }

		public RuntimeTypeProviderCollection( ) : base( ) { }

		protected override bool IsServiceValid( object service )
		{
			return service is IRuntimeTypeProvider;
		}

		public void Add( IRuntimeTypeProvider provider, Type targetType )
		{
			Services.Add( provider, targetType );
		}
		public void Remote( IRuntimeTypeProvider provider )
		{
			Services.Remove( provider );
		}
		public bool Contains( IRuntimeTypeProvider provider )
		{
			return Services.Contains( provider );
		}

		public IRuntimeTypeProvider this[Type targetType]
		{
			get { return Services[targetType] as IRuntimeTypeProvider; }
		}

		/// <summary>
		/// A client is looked up by its runtime type; a null client gives null.
		/// </summary>
		public IRuntimeTypeProvider this[object client]
		{
			get { return Services[client] as IRuntimeTypeProvider; }
		}
	}
}
