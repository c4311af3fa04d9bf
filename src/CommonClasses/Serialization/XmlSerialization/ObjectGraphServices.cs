/*
 * Navigates the entry tree of ComponentInfo objects, up through Owner links to build an access
 * path and down along a dotted member path to an entry, its value or its component. Value entries
 * found by path can also supply constructor arguments for building an object with Activator.
 */
namespace Special.CommonClasses.Serialization.XmlSerialization {
	using System;
	using Special.DataServices.Accessing;

	/// <summary>
	/// Summary description for ObjectGraphServices.
	/// </summary>
	public class ObjectGraphServices {
		public static AccessingInfo GetComponentAccessingInfo( ComponentInfo componentInfo ) {
			if ( componentInfo == null ) {
				throw new ArgumentNullException( "componentInfo" );
			}

			// составание пути
			ObjectEntryInfoCollection pathObjects = new ObjectEntryInfoCollection();
			ComponentInfo currentComponentInfo = componentInfo;
			// Climbs while the component is owned by an entry, inserting each entry at the front
			// so the path runs from the top. Example: C held by entry b of B, B held by entry a of
			// A, and A not held by an entry gives AccessingInfo(A, [a, b]).
			while ( currentComponentInfo.Owner is ObjectEntryInfo ) {
				ObjectEntryInfo objectEntryInfo = (ObjectEntryInfo) currentComponentInfo.Owner;
				pathObjects.Insert( 0, objectEntryInfo );

				// An entry with no owning component ends the climb, and the component it holds
				// becomes the start of the path.
				if ( objectEntryInfo.ComponentOwner == null ) {
					break;
				}

				currentComponentInfo = objectEntryInfo.ComponentOwner;
			}

			return new AccessingInfo( currentComponentInfo, pathObjects );
		}

		public static ObjectEntryInfo GetObjectEntryInfo( ComponentInfo componentInfo, string path ) {
			DottedPathWalker walker = new DottedPathWalker( path );

			ComponentInfo currentInfo = componentInfo;

			ObjectEntryInfo objectEntry = null;
			foreach ( string memberName in walker ) {
				// a value entry can only be the last element of the path
				if ( currentInfo == null ) {
					return null;
				}
				objectEntry = currentInfo.GetObjectEntry( memberName );

				ReferenceEntryInfo referenceEntryInfo = objectEntry as ReferenceEntryInfo;
				// A non-reference entry ends the walk: it is returned if its name is the last,
				// while any further name returns null at the check above.
				if ( referenceEntryInfo == null ) {
					currentInfo = null;
				}
				else if ( referenceEntryInfo.ComponentInfo != null ) {
					currentInfo = referenceEntryInfo.ComponentInfo;
				}
				else {
					// A reference with no linked component returns null even when its name is the
					// last in the path.
					return null;
				}
			}

			return objectEntry;
		}

		public static object GetValueByPath( ComponentInfo componentInfo, string path, bool throwExcptn ) {
			ValueEntryInfo entryInfo = GetObjectEntryInfo( componentInfo, path ) as ValueEntryInfo;

			if ( entryInfo != null ) {
				return entryInfo.Value;
			}
			else {
				if ( throwExcptn ) {
					throw new ApplicationException( "path" );
				}
				else {
					return null;
				}
			}
		}

		public static object RestoreComponentByValueEntries( ComponentInfo componentInfo, ITypeProvider typeProvider, string[] ctorArgPaths ) {
			return RestoreComponentByValueEntries( componentInfo, typeProvider.GetType( componentInfo.Type ), ctorArgPaths );
		}

		public static object RestoreComponentByValueEntries( ComponentInfo componentInfo, Type componentType, string[] ctorArgPaths ) {
			object[] ctorArgs = new object[ ctorArgPaths.Length ];
			int i = 0;
			// Every path must lead to a value entry; the first that does not returns null before
			// any constructor runs. Activator then picks the constructor that fits the values, and
			// any failure there also yields null.
			foreach ( string ctorArgPath in ctorArgPaths ) {
				ValueEntryInfo valueEntry = GetObjectEntryInfo( componentInfo, ctorArgPath ) as ValueEntryInfo;
				if ( valueEntry != null ) {
					ctorArgs[ i ] = valueEntry.Value;
				}
				else {
					return null;
				}
				i++;
			}

			object component;
			try {
				component = Activator.CreateInstance( componentType, ctorArgs );
			}
			catch {
				component = null;
			}

			return component;
		}

		public static object RestoreFormObjectEntry( ObjectEntryInfo objectEntry ) {
			ValueEntryInfo valueEntryInfo = objectEntry as ValueEntryInfo;
			if ( valueEntryInfo != null ) {
				return valueEntryInfo.Value;
			}

			ReferenceEntryInfo referenceEntryInfo = objectEntry as ReferenceEntryInfo;
			if ( referenceEntryInfo != null && referenceEntryInfo.ComponentInfo != null ) {
				return referenceEntryInfo.ComponentInfo.Component;
			}

			return null;
		}

		public static bool IsPrimitiveType( object component ) {
			// Null counts as primitive, as do enums and strings; decimal and DateTime do not,
			// since their IsPrimitive is false.
			if ( component == null ) { // null не может быть только примитивом, но может и им
				return true;
			}

			Type compType = component.GetType();
			if ( compType.IsPrimitive || compType.IsEnum || compType == typeof( string ) ) {
				return true;
			}

			return false;
		}
	}
}
