/*
 * Turns a stream into restored objects in two stages: a subclass's DeserializeData reads the
 * stream into a SerializationDataCollection of records, each holding a component and its
 * SerializationInfo, and then a SerializationInfoPopulator built on the same SerializationHost
 * fills the components in. Each component is created through CreateComponent. After reading,
 * subclasses call UnwrapObjectReferences, which replaces ObjectReference placeholders with the
 * objects that ObjectFromId maps their ids to. The host supplies the type provider, surrogate
 * selector, instance resolution and the handler for errors reported without stopping.
 */
namespace Special.CommonClasses.Serialization {
	using System;
	using System.IO;
	using System.Reflection;
	using System.Runtime.Serialization;

	/// <summary>
	/// Summary description for DeserializerBase.
	/// </summary>
	public abstract class DeserializerBase {
		private SerializationHost	serializationHost;

		public abstract SerializationDataCollection DeserializeData( Stream serializationStream );
		/// <summary>
		/// Maps an object id read from the stream to the object registered under it, which is used
		/// to replace ObjectReference placeholders.
		/// </summary>
		protected abstract object ObjectFromId( int id );

		protected DeserializerBase( SerializationHost serializationHost ) {
			if ( serializationHost == null ) {
				throw new ArgumentNullException( "serializationHost" );
			}
			this.serializationHost = serializationHost;
		}

		protected DeserializerBase() : this( new SerializationHost() ) {
		}

		public SerializationHost SerializationHost {
			get {
				return serializationHost;
			}
		}

		protected ITypeProvider	TypeProvider {
			get {
				return serializationHost.TypeProvider;
			}
		}

		protected ISurrogateSelector SurrogateSelector {
			get {
				return serializationHost.SurrogateSelector;
			}
		}

		/// <summary>
		/// Handlers are stored on the host, so anything else using the same host shares them.
		/// </summary>
		public event InstanceResolveEventHandler	InstanceResolve {
			add {
				serializationHost.InstanceResolve += value;
			}
			remove {
				serializationHost.InstanceResolve -= value;
			}
		}

		/// <summary>
		/// The host gets the first chance to build the instance; a null answer ends deserialization
		/// with a SerializationException.
		/// </summary>
		protected object ResolveInstance( Type type, SerializationInfo serializationInfo ) {
			object instance = serializationHost.ResolveInstance( type, serializationInfo );
			if ( instance == null ) {
				throw new SerializationException( "Cannot find default constructor on type " + ObjectOperations.ToString( type ) );
			}
			return instance;
		}

		protected void HandleException( Exception e ) {
			serializationHost.HandleDeserializationException( e );
		}

		public object Deserialize( Stream serializationStream ) {
			if ( serializationStream == null ) {
				throw new ArgumentNullException( "serializationStream" );
			}

			SerializationInfoPopulator	populator = new SerializationInfoPopulator( serializationHost );

			// data in presentation of DataSerializationInfo objects (SerializationSurrogate) :
			SerializationDataCollection dataCollection = DeserializeData( serializationStream );

			// With no records there is no root to return, so null comes back and the populator is
			// never run.
			if ( dataCollection.Count == 0 ) { // no objects - no work for serializer
				return null;
			}

			// restoring objects from SerializationInfos
			populator.PopulateComponents( dataCollection );

			// we should get our rootComponent at the first position in the List
			return dataCollection[ 0 ].Component;
		}

		public object CreateComponent( Type componentType, SerializationInfo serializationInfo ) {
			if ( componentType == null ) {
				throw new ArgumentNullException( "componentType" );
			}

			// Types are not built by constructor: CreateType reads the stored name and resolves it
			// with Type.GetType, which returns null for an unknown name.
			if ( componentType.IsSubclassOf( typeof( Type ) ) ) {
				// if we found, that current ComponentInfo represents Type instance
                return CreateType( componentType, serializationInfo );
			}

			// Types registered in the host's ComponentTypes use their configured creation mode;
			// every other type is created uninitialized.
			if ( serializationHost.ComponentTypes.Contains( componentType ) ) {
				return CustomCreateComponent( componentType, serializationInfo );
			}
			else {
				return StandartCreateComponent( componentType, serializationInfo );
			}
		}

		protected object CreateType( Type componentType, SerializationInfo serializationInfo ) {
			// first -- resolve type name
			string typeFullName = serializationInfo.GetString( BinaryFormatter.typeMemberName_Name );
            return Type.GetType( typeFullName );
		}

		protected object CustomCreateComponent( Type componentType, SerializationInfo serializationInfo ) {
			ComponentCreationType serializationType = serializationHost.ComponentTypes.GetCreationType( componentType );

			ConstructorInfo ctorInfo;

			// CreateUninitialized runs no constructor; CreateByConstructor uses the public
			// parameterless constructor and falls back to the host when there is none; any other
			// mode is rejected with ArgumentException.
			switch ( serializationType ) {
				case ComponentCreationType.CreateUninitialized:
					return FormatterServices.GetUninitializedObject( componentType );
				case ComponentCreationType.CreateByConstructor:
					ctorInfo = componentType.GetConstructor( new Type[] {} );
					if ( ctorInfo == null ) {
						return ResolveInstance( componentType, serializationInfo );
					}
					else {
						return ctorInfo.Invoke( null );
					}
				default:
					throw new ArgumentException( string.Format( "Undefined value of ComponentSerializationType for {0} type", componentType.FullName ) );
			}
		}

		protected object StandartCreateComponent( Type componentType, SerializationInfo serializationInfo ) {
			try {
				// No constructor runs, so fields stay at their defaults until the populator fills
				// them; if creation throws, the host is asked instead.
				return FormatterServices.GetUninitializedObject( componentType );

			}
			catch ( Exception ){
				return ResolveInstance( componentType, serializationInfo );
			}
		}

		protected void UnwrapObjectReferences( SerializationDataCollection dataCollection ) {
			foreach ( ComponentSerializationData data in dataCollection ) {
				UnwrapObjectData( data );
			}
		}

		protected void UnwrapObjectData( ComponentSerializationData data ) {
			// An array record needs both steps: its elements are copied from References into
			// Array, and its SerializationInfo entries are unwrapped as for any object.
			if ( data is ArraySerializationData ) {
				UnwrapArray( data as ArraySerializationData );
			}

			UnwrapObjectReferences( data );
		}

		protected void UnwrapObjectReferences( ComponentSerializationData data ) {
			foreach ( SerializationEntry valueInfo in data.SerializationInfo ) {
				if ( valueInfo.Value is BinaryFormatter.ObjectReference ) {
					object unwrapedValue = UnwrapObjectReference( valueInfo.Value as BinaryFormatter.ObjectReference );
					data.SerializationInfo.UpdateValue( valueInfo.Name, unwrapedValue );
				}
			}
		}

		protected object UnwrapObjectReference( BinaryFormatter.ObjectReference objRef ) {
			return ObjectFromId( objRef.Id );
		}

		protected void UnwrapArray( ArraySerializationData data ) {
			long	i = 0;

			// The counter i follows the foreach order of References and is turned into indices of
			// Array, so the two must share rank and lengths; a value that cannot be stored goes to
			// HandleException, and the next value still lands at its own position.
			foreach ( object value in data.References ) {
				object unwrapedValue = value;
				if ( unwrapedValue is BinaryFormatter.ObjectReference ) {
					unwrapedValue = UnwrapObjectReference( value as BinaryFormatter.ObjectReference );
				}
				try {
					data.Array.SetValue( unwrapedValue, GetIndices( data.Array, i ) );
				}
				catch ( Exception e ) {
					HandleException( e );
				}
				i++;
			}
		}

		/// <summary>
		/// Turns a flat index, counted as foreach walks an array (the last index changing
		/// fastest), into one index per dimension: 4 in a [2,3] array gives {1, 1}.
		/// </summary>
		protected internal static int[] GetIndices( Array array, long flatIndex ) {
			int[] indices = new int[ array.Rank ];
			for ( int dimension = array.Rank - 1; dimension >= 0; dimension -- ) {
				indices[ dimension ] = (int) ( flatIndex % array.GetLength( dimension ) );
				flatIndex /= array.GetLength( dimension );
			}
			return indices;
		}

		/// <summary>
		/// Any failure, including a null from the type provider, which raises the exception caught
		/// below, yields typeof(object), so reading goes on with that type.
		/// </summary>
		public Type GetElementTypeByName( string typeName ) {
			try {
				// resolving type class
				Type elementType = serializationHost.TypeProvider.GetType( typeName );

                if ( elementType == null ) {
					throw new SerializationException( "Cannot provide real type from serialized type name '" + ObjectOperations.ToString( typeName ) + "'" );
				}

				return elementType;
			}
			catch {
				return typeof( object );
			}
		}
	}
}
