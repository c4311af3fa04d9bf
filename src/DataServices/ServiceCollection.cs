/*
 * Maps target types to service objects, with a fallback based on type. directSupportedTypes holds
 * the explicit registrations. indirectSupportedTypes is a lookup cache: it starts as a copy of
 * those registrations and gains the types resolved by the service provider, an interface or a base
 * class. Changing the registrations rebuilds the cache, so old resolutions do not survive a
 * change. Subclasses filter the provider's services through IsServiceValid.
 */
using System;
using System.Collections;

namespace Special.DataServices
{
	public class ServiceCollection : IServiceCollection, IEnumerable
	{
		#region private variables

		private IServiceProvider	serviceProvider;
		private Hashtable			directSupportedTypes   = new Hashtable( );
		private Hashtable			indirectSupportedTypes = new Hashtable( );

		#endregion

		#region public constructors

		/// <summary>
		/// Constructs an instance of <see cref="ServiceCollection">ServiceCollection</see> on the basis of
		/// existing <see cref="IServiceProvider">service provider</see> object.
		/// </summary>
		/// 
		/// <param name="serviceProvider">An existing <see cref="IServiceProvider">service provider</see>
		/// object.</param>
		public ServiceCollection( IServiceProvider serviceProvider )
		{
			this.serviceProvider = serviceProvider;
		}

		/// <summary>
		/// Constructs an instance of <see cref="ServiceCollection">ServiceCollection</see> without
		/// <see cref="IServiceProvider">service provider</see>.
		/// </summary>
		/// 
		public ServiceCollection( ) : this( null ) { }

		#endregion

		/// <summary>
		/// Returns this instance typed as IServiceCollection, so subclasses can call its explicitly
		/// implemented members.
		/// </summary>
		protected IServiceCollection Services
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the <see cref="IServiceProvider">service provider</see> object.
		/// </summary>
		/// 
		public IServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
		}

		void IServiceCollection.Add( object service, Type targetType )
		{
			if( service == null )
			{
				throw new ArgumentNullException( "service" );
			}
			if( targetType == null )
			{
				throw new ArgumentNullException( "targetType" );
			}
			if( directSupportedTypes.Contains( targetType ) )
			{
				throw new InvalidOperationException( "Collection already contains service for given targetType" );
			}

			directSupportedTypes.Add( targetType, service );

			// The cache holds resolved extras only when it has more entries than the old
			// registrations did, and those extras may now resolve differently. Example: with 2
			// registrations and 3 cached entries, the add makes 3 >= 3 and the cache is rebuilt.
			// With 2 cached entries, 2 < 3 and the new entry is just added.
			if( indirectSupportedTypes.Count >= directSupportedTypes.Count )
			{
				ReconstructIndirectSupportedTypes( );
			}
			else
			{
				indirectSupportedTypes.Add( targetType, service );
			}
		}

		protected void ReconstructIndirectSupportedTypes( )
		{
			indirectSupportedTypes = directSupportedTypes.Clone( ) as Hashtable;
		}

		void IServiceCollection.Remove( object service )
		{
			// The keys are collected first because a Hashtable cannot be changed while it is
			// enumerated. Every target type registered to this service is removed.
			ArrayList removables = new ArrayList( );

			foreach( DictionaryEntry entry in directSupportedTypes )
			{
				if( entry.Value.Equals( service ) )
				{
					removables.Add( entry.Key );
				}
			}
			foreach( Type type in removables )
			{
				directSupportedTypes.Remove( type );
			}

			ReconstructIndirectSupportedTypes( );
		}

		public void RemoveFor( Type targetType )
		{
			if( directSupportedTypes.Contains( targetType ) )
			{
				directSupportedTypes.Remove( targetType );
				ReconstructIndirectSupportedTypes( );
			}
			else if( indirectSupportedTypes.Contains( targetType ) )
			{
				// The type held only a cached resolution; the rebuild discards it, so the next
				// lookup resolves the type again.
				ReconstructIndirectSupportedTypes( );
			}
		}

		bool IServiceCollection.Contains( object service )
		{
			foreach( DictionaryEntry entry in directSupportedTypes )
			{
				if( entry.Value.Equals( service ) )
				{
					return true;
				}
			}
			return false;
		}

		public bool ContainsFor( Type targetType )
		{
			if( indirectSupportedTypes.Contains( targetType ) )
			{
				return true;
			}

			// A cache miss still runs the full search, but unlike the indexer this does not store
			// the result.
			return SearchForService( targetType ) != null;
		}

		bool IServiceCollection.ContainsFor( object client )
		{
			if( client == null )
			{
				return false;
			}

			return ContainsFor( client.GetType( ) );
		}

		public bool ContainsDirectFor( Type targetType )
		{
			return directSupportedTypes.Contains( targetType );
		}

		/// <summary>
		/// Gets count of elements in collection.
		/// </summary>
		public int Count
		{
			get { return directSupportedTypes.Count; }
		}

		object IServiceCollection.this[Type targetType]
		{
			get
			{
				object service = indirectSupportedTypes[targetType];

				if( service == null )
				{
					service = SearchForService( targetType );
					if( service != null )
					{
						// The resolved service is stored, so the next lookup of this type skips
						// the search.
						indirectSupportedTypes.Add( targetType, service );
					}
				}

				return service;
			}
			set
			{
				if( targetType == null )
				{
					throw new ArgumentNullException( "targetType" );
				}

				if( value == null )
				{
					// Null unregisters the type. If the type was only cached, Remove does nothing
					// and the rebuild just clears the cached resolutions.
					if( directSupportedTypes.Contains( targetType ) || indirectSupportedTypes.Contains( targetType ) )
					{
						directSupportedTypes.Remove( targetType );
						ReconstructIndirectSupportedTypes( );
					}
				}
				else if( ( (IServiceCollection) this )[targetType] != value )
				{
					// This runs when the service resolved now is a different object.
					// IsServiceValid is not applied on this path.
					directSupportedTypes[targetType] = value;
					ReconstructIndirectSupportedTypes( );
				}
			}
		}

		object IServiceCollection.this[object client]
		{
			get
			{
				if( client == null )
				{
					return null;
				}

				return ( (IServiceCollection) this )[client.GetType( )];
			}
		}

		protected virtual bool IsServiceValid( object service )
		{
			return true;
		}

		protected object SearchForService( Type targetType )
		{
			object service;

			// The searches run in order: provider, then interfaces, then base classes, and the
			// first one that succeeds wins. Example: a class that derives from a registered base
			// and implements a registered interface, with no answer from the provider, gets the
			// interface's service.
			if( !SearchServiceByProvider( targetType, out service ) &&
				!SearchServiceByInterfaces( targetType, out service ) &&
				!SearchServiceByBases( targetType, out service ) )
			{
				return null;
			}

			return service;
		}

		protected bool SearchServiceByProvider( Type targetType, out object service )
		{
			if( serviceProvider == null )
			{
				service = null;
			}
			else
			{
				service = serviceProvider.GetServiceFor( targetType );
				// A subclass can reject a provider service of the wrong kind here; a null answer
				// counts as not found.
				if( !IsServiceValid( service ) )
				{
					service = null;
				}
			}

			return service != null;
		}

		protected bool SearchServiceByInterfaces( Type targetType, out object service )
		{
			Type[] interfaces = targetType.GetInterfaces( );

			foreach( Type type in interfaces )
			{
				if( indirectSupportedTypes.Contains( type ) )
				{
					service = indirectSupportedTypes[type];
					return true;
				}
			}

			service = null;
			return false;
		}

		protected bool SearchServiceByBases( Type targetType, out object service )
		{
			// Starts at the immediate base and walks up, so the nearest registered ancestor wins.
			// The type itself is not checked here.
			for( Type type = targetType.BaseType; type != null; type = type.BaseType )
			{
				if( indirectSupportedTypes.Contains( type ) )
				{
					service = indirectSupportedTypes[type];
					return true;
				}
			}

			service = null;
			return false;
		}

		public IEnumerator GetEnumerator( )
		{
			// Yields DictionaryEntry items for the explicit registrations only, keyed by target
			// type.
			return directSupportedTypes.GetEnumerator( );
		}
	}
}
