/*
 * Looks up fields, properties and events on an object, letting a runtime type stand in for the CLR
 * type. GetRuntimeType first asks the provider the context holds for the object, then an
 * IRuntimeTypedObject's own RuntimeType. When neither applies, each lookup falls back to
 * reflection on source.GetType(). The Contains methods are the same lookups tested against null,
 * and the Combine methods join member arrays.
 */
using System;
using System.Reflection;

using Special.DataServices.Binding;

namespace Special.DataServices
{
    public sealed class TypeServices
    {
        private TypeServices()
        {
        }

        /// <summary>
        /// A provider found in the context wins over the object's own runtime type, and a null
        /// context skips the provider step. A null source throws here, so every lookup in this
        /// class rejects a null object.
        /// </summary>
        public static IRuntimeType GetRuntimeType(object source, BindingContext context)
        {
            if(source == null)
            {
                throw new ArgumentNullException( "source" );
            }

            IRuntimeTypeProvider runtimeTypeProvider = null;
            if(context != null)
            {
                runtimeTypeProvider = context.RuntimeTypeProviders[source];

                if(runtimeTypeProvider != null)
                {
                    return runtimeTypeProvider.GetRuntimeType( source );
                }
            }

            if(source is IRuntimeTypedObject)
            {
                return (source as IRuntimeTypedObject).RuntimeType;
            }

            return null;
        }



        public static FieldInfo[] GetFields(object source, BindingContext context)
        {
            IRuntimeType runtimeType = GetRuntimeType( source, context );
            if(runtimeType == null)
            {
                // Type.GetFields() with no binding flags returns only public fields.
                return source.GetType().GetFields();
            }
            else
            {
                return runtimeType.GetFields( source );
            }
        }

        public static FieldInfo[] GetFields(object source)
        {
            return GetFields( source, null );
        }

        public static FieldInfo GetField(object source, string fieldName, BindingContext context)
        {
            IRuntimeType runtimeType = GetRuntimeType( source, context );
            if(runtimeType == null)
            {
                // Without a runtime type, only public members are found, because Type.GetField,
                // GetProperty and GetEvent by name search only public ones.
                return source.GetType().GetField( fieldName );
            }
            else
            {
                return runtimeType.GetField( source, fieldName );
            }
        }

        public static FieldInfo GetField(object source, string fieldName)
        {
            return GetField( source, fieldName, null );
        }

        public static bool ContainsField(object source, string fieldName, BindingContext context)
        {
            return GetField( source, fieldName, context ) != null;
        }

        public static bool ContainsField(object source, string fieldName)
        {
            return GetField( source, fieldName, null ) != null;
        }

        
        


        public static PropertyInfo GetProperty(object source, string propertyName, BindingContext context)
        {
            IRuntimeType runtimeType = GetRuntimeType( source, context );
            if(runtimeType == null)
            {
                // Type.GetProperty by name throws AmbiguousMatchException when more than one
                // property has that name, as with overloaded indexers.
                return source.GetType().GetProperty( propertyName );
            }
            else
            {
                return runtimeType.GetProperty( source, propertyName );
            }
        }

        public static PropertyInfo GetProperty(object source, string propertyName)
        {
            return GetProperty( source, propertyName, null );
        }

        public static bool ContainsProperty(object source, string propertyName, BindingContext context)
        {
            return GetProperty( source, propertyName, context ) != null;
        }

        public static bool ContainsProperty(object source, string propertyName)
        {
            return GetProperty( source, propertyName, null ) != null;
        }




        

        public static EventInfo GetEvent(object source, string eventName, BindingContext context)
        {
            IRuntimeType runtimeType = GetRuntimeType( source, context );
            if(runtimeType == null)
            {
                return source.GetType().GetEvent( eventName );
            }
            else
            {
                return runtimeType.GetEvent( source, eventName );
            }
        }

        public static EventInfo GetEvent(object source, string eventName)
        {
            return GetEvent( source, eventName, null );
        }

        public static bool ContainsEvent(object source, string eventName, BindingContext context)
        {
            return GetEvent( source, eventName, context ) != null;
        }

        public static bool ContainsEvent(object source, string eventName)
        {
            return GetEvent( source, eventName, null ) != null;
        }

        

        /// <summary>
        /// When one array is null, the other is returned as the same instance rather than a copy,
        /// and two nulls give null. Otherwise a new array holds members1 first and then members2,
        /// keeping any duplicates. For lengths 2 and 3 the result has 5 entries, with members2
        /// starting at index 2.
        /// </summary>
        public static MemberInfo[] Combine(MemberInfo[] members1, MemberInfo[] members2)
        {
            if(members1 == null)
            {
                return members2;
            }
            if(members2 == null)
            {
                return members1;
            }

            MemberInfo[] result = new MemberInfo[members1.Length + members2.Length];
            Array.Copy( members1, 0, result, 0, members1.Length );
            Array.Copy( members2, 0, result, members1.Length, members2.Length );

            return result;
        }

        /// <summary>
        /// Follows the same rules as the MemberInfo version, applied to properties.
        /// </summary>
        public static PropertyInfo[] Combine(PropertyInfo[] properties1, PropertyInfo[] properties2)
        {
            if(properties1 == null)
            {
                return properties2;
            }
            if(properties2 == null)
            {
                return properties1;
            }

            PropertyInfo[] result = new PropertyInfo[properties1.Length + properties2.Length];
            Array.Copy( properties1, 0, result, 0, properties1.Length );
            Array.Copy( properties2, 0, result, properties1.Length, properties2.Length );

            return result;
        }
    }
}
