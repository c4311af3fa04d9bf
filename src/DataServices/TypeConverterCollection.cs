/*
 * Holds ITypeConverter services, each keyed by the converter's own Type. Lookups go through
 * ServiceCollection, so a type with no converter of its own can get one registered for an
 * interface or base class. It can also get one from the service provider, if IsServiceValid
 * accepts it.
 */
using System;
using Special.CommonClasses;

namespace Special.DataServices
{
	public class TypeConverterCollection : ServiceCollection
	{
		public TypeConverterCollection( IServiceProvider serviceProvider ) :
			base( serviceProvider ) { }

		public TypeConverterCollection( ) : base( ) { }

		protected override bool IsServiceValid( object service )
		{
			return service is ITypeConverter;
		}

		public void Add( ITypeConverter typeConverter )
		{
			if( typeConverter == null )
			{
				throw new ArgumentNullException( "typeConverter" );
			}
			// Adding a second converter for the same Type throws InvalidOperationException.
			Services.Add( typeConverter, typeConverter.Type );
		}
		public void Remove( ITypeConverter typeConverter )
		{
			Services.Remove( typeConverter );
		}
		public void Remove( Type type )
		{
			// Removes by target type. If the type is only cached, the cache is rebuilt.
			Services.RemoveFor( type );
		}

		public bool Contains( ITypeConverter typeConverter )
		{
			return Services.Contains( typeConverter );
		}

		public ITypeConverter this[Type targetType]
		{
			get { return Services[targetType] as ITypeConverter; }
		}
	}
}
