/*
 * Reads and writes values on an object graph by following a member path through reflection, one
 * element at a time. GetPathWalker decides which parser splits the path. GetObject, SetObject and
 * GetPathObjects then step through the elements, looking each name up first as a property and then
 * as a field through TypeServices, so a BindingContext's runtime type providers can replace plain
 * CLR reflection. The single-member helpers at the bottom do the actual reads and writes and turn
 * a missing member into an exception. The other overloads only fill in defaults and forward to the
 * full forms.
 */
using System;
using System.Reflection;
using System.Collections;

using Special.CommonClasses;
using Special.DataServices.Binding;

namespace Special.DataServices.Accessing
{
    public sealed class AccessingServices
    {
        /// <summary>
        /// The constructor is private, so the class is only a holder of static methods.
        /// </summary>
        private AccessingServices()
        {
        }

         #region Path Walkers

        /// <summary>
        /// Checks the arguments first: a null source and a null or empty path are rejected before
        /// any parsing. It then picks the parser: an explicit pathParser wins, otherwise the
        /// context's parser, otherwise PathParser.DefaultPathParser when there is no context or the
        /// context holds no parser. A parser that answers with no walker is reported as a
        /// FormatException rather than returned.
        /// </summary>
        public static IPathWalker GetPathWalker(object source, string path, PathParser pathParser, BindingContext context)
        {
            if(source == null)
            {
                throw new ArgumentNullException( "source" );
            }
            if(StringOperations.IsEmpty( path ))
            {
                throw new ArgumentEmptyStringException( "path" );
            }

            if(pathParser == null)
            {
                if(context == null)
                {
                    pathParser = PathParser.DefaultPathParser;
                }
                else if(context.PathParser == null)
                {
                    pathParser = PathParser.DefaultPathParser;
                }
                else
                {
                    pathParser = context.PathParser;
                }
            }

            IPathWalker pathWalker = pathParser.GetPathWalker( source, path );
            if(pathWalker == null)
            {
                throw new FormatException( "path is not valid for given pathParser (GetPathWalker returns null)." );
            }

            return pathWalker;
        }

        /// <summary>
        /// Starts at source and replaces the current object with the member read for each element
        /// in turn, so the result is the value of the last element. A null met before an element is
        /// read gives null when suppressing, or MissingMemberException otherwise. A null that is
        /// the final value is simply returned, because the check only runs before an element is
        /// read. With suppressExceptions set, any exception inside the walk becomes a null result,
        /// including ones thrown by property getters. Argument errors from GetPathWalker are raised
        /// before the try, so they are never suppressed.
        /// </summary>
        public static object GetObject(object source, string path, PathParser pathParser, BindingContext context, bool suppressExceptions)
        {
            IPathWalker pathWalker = GetPathWalker( source, path, pathParser, context );

            try
            {
                object s = source;
                foreach(string pathElement in pathWalker)
                {
                    if(s == null)
                    {
                        if(suppressExceptions)
                        {
                            return null;
                        }
                        else
                        {
                            throw new MissingMemberException( "path cannot be completely evaluated on given source object" );
                        }
                    }

                    // The property is tried before the field, so when both exist under one name
                    // the property wins.
                    if(TypeServices.ContainsProperty( s, pathElement, context ))
                    {
                        s = GetProperty( s, pathElement, context );
                    }
                    else if(TypeServices.ContainsField( s, pathElement, context ))
                    {
                        s = GetField( s, pathElement, context );
                    }
                }
                return s;
            }
            catch(Exception exc)
            {
                if(suppressExceptions)
                {
                    return null;
                }
                else
                {
                    throw exc;
                }
            }
        }

        public static object GetObject(object source, string path, PathParser pathParser, BindingContext context)
        {
            return GetObject( source, path, pathParser, context, false );
        }

        // No parser is passed with a context, so GetPathWalker takes the context's own parser.
        public static object GetObject(object source, string path, BindingContext context, bool suppressExceptions)
        {
            return GetObject( source, path, null, context, suppressExceptions );
        }

        public static object GetObject(object source, string path, BindingContext context)
        {
            return GetObject( source, path, null, context, false );
        }

        /// <summary>
        /// A null pathParser here still ends up as the default parser, because there is no context
        /// to supply one.
        /// </summary>
        public static object GetObject(object source, string path, PathParser pathParser)
        {
            return GetObject( source, path, pathParser, null, false );
        }

        public static object GetObject(object source, string path, bool suppressExceptions)
        {
            return GetObject( source, path, PathParser.DefaultPathParser, null, suppressExceptions );
        }

        public static object GetObject(object source, string path)
        {
            return GetObject( source, path, PathParser.DefaultPathParser, null, false );
        }



        /// <summary>
        /// Walks down to the owner of the last path element and then assigns that member. For
        /// "A.B.C", parent ends as source.A.B, and C is set on it. Unlike GetObject, an element that
        /// matches no member is treated as a failure.
        /// </summary>
        public static bool SetObject(object target, string path, object value, PathParser pathParser, BindingContext context, bool suppressExceptions)
        {
            IPathWalker pathWalker = GetPathWalker( target, path, pathParser, context );

            try
            {
                object t = target;
                object parent = null;
                string pathElementCopy = string.Empty;
                // Each owner along the path with the element taken from it.
                ArrayList owners = new ArrayList();
                foreach(string pathElement in pathWalker)
                {
                    if(t == null)
                    {
                        if(suppressExceptions)
                        {
                            return false;
                        }
                        else
                        {
                            throw new MissingMemberException( "path cannot be completely evaluated on given source object" );
                        }
                    }

                    // parent and pathElementCopy are overwritten on every step, so after the loop
                    // they hold the last element's owner and name. The walk still reads that last
                    // member, so a getter that throws on it fails the whole call.
                    parent = t;
                    pathElementCopy = pathElement;
                    // Recording each owner together with the element read from it lets the
                    // write-back loop below rebuild a chain of value-type copies.
                    owners.Add( new object[] { t, pathElement } );

                    if(TypeServices.ContainsProperty( t, pathElement, context ))
                    {
                        t = GetProperty( t, pathElement, context );
                    }
                    else if(TypeServices.ContainsField( t, pathElement, context ))
                    {
                        t = GetField( t, pathElement, context );
                    }
                    else
                    {
                        if(suppressExceptions)
                        {
                            return false;
                        }
                        else
                        {
                            throw new MissingMemberException( string.Format( "object contain no member named '{0}'.", pathElement ) );
                        }
                    }
                }

                // The final write goes to parent and prefers a property over a field, the same
                // order the walk uses.
                if(TypeServices.ContainsProperty( parent, pathElementCopy, context ))
                {
                    SetProperty( parent, pathElementCopy, value, context );
                }
                else if(TypeServices.ContainsField( parent, pathElementCopy, context ))
                {
                    SetField( parent, pathElementCopy, value, context );
                }
                else
                {
                    if(suppressExceptions)
                    {
                        return false;
                    }
                    else
                    {
                        throw new MissingMemberException( string.Format( "object contain no member named '{0}'.", pathElementCopy ) );
                    }
                }
                // An owner that is a value type was changed as a boxed copy, so it is stored back
                // into its own owner, up to the first reference type.
                for(int i = owners.Count - 1; i > 0 && ((object[])owners[i])[0] is ValueType; i--)
                {
                    // Worked case for elements A, B, C, where A holds a class and B a struct:
                    // owners are [source,A], [aObj,B], [bStruct,C]. At i=2 the owner is the
                    // struct, so it is stored back as B on aObj. At i=1 aObj is not a ValueType,
                    // so the loop stops. Index 0 is never written back.
                    object[] owner = (object[])owners[i - 1];
                    // Each owner's member was already found by the walk as a property or a field,
                    // so anything that is not a property is set as a field.
                    if(TypeServices.ContainsProperty( owner[0], (string)owner[1], context ))
                    {
                        SetProperty( owner[0], (string)owner[1], ((object[])owners[i])[0], context );
                    }
                    else
                    {
                        SetField( owner[0], (string)owner[1], ((object[])owners[i])[0], context );
                    }
                }
                return true;
            }
            catch(Exception exc)
            {
                if(suppressExceptions)
                {
                    return false;
                }
                else
                {
                    throw exc;
                }
            }
        }

        public static bool SetObject(object target, string path, object value, PathParser pathParser, BindingContext context)
        {
            return SetObject( target, path, value, pathParser, context, false );
        }

        public static bool SetObject(object target, string path, object value, BindingContext context, bool suppressExceptions)
        {
            return SetObject( target, path, value, null, context, suppressExceptions );
        }

        public static bool SetObject(object target, string path, object value, BindingContext context)
        {
            return SetObject( target, path, value, null, context, false );
        }

        public static bool SetObject(object target, string path, object value, PathParser pathParser)
        {
            return SetObject( target, path, value, pathParser, null, false );
        }

        public static bool SetObject(object target, string path, object value, bool suppressExceptions)
        {
            return SetObject( target, path, value, PathParser.DefaultPathParser, null, suppressExceptions );
        }

        public static bool SetObject(object target, string path, object value)
        {
            return SetObject( target, path, value, PathParser.DefaultPathParser, null, false );
        }

        /// <summary>
        /// Returns source followed by the object reached after each element, so a complete walk
        /// over n elements gives n+1 entries. The walk stops early at a null: for elements A, B, C
        /// with source.A null the result is [source, null]. Unlike GetObject, a null along the way
        /// is never an error. With suppressExceptions set, an exception during the walk returns
        /// whatever was gathered so far instead of throwing.
        /// </summary>
        public static object[] GetPathObjects(object source, string path, PathParser pathParser, BindingContext context, bool suppressExceptions)
        {
            IPathWalker pathWalker = GetPathWalker( source, path, pathParser, context );

            ArrayList pathObjects = new ArrayList();
            pathObjects.Add( source );

            try
            {
                object s = source;
                foreach(string pathElement in pathWalker)
                {
                    if(s == null)
                    {
                        break;
                    }

                    if(TypeServices.ContainsProperty( s, pathElement, context ))
                    {
                        s = GetProperty( s, pathElement, context );
                    }
                    else if(TypeServices.ContainsField( s, pathElement, context ))
                    {
                        s = GetField( s, pathElement, context );
                    }
                    // An object is appended for every element that is walked, even one that
                    // matches neither a property nor a field, so entry i+1 always belongs to
                    // element i.
                    pathObjects.Add( s );
                }
            }
            catch(Exception exc)
            {
                if(!suppressExceptions)
                {
                    throw exc;
                }
            }
            return pathObjects.ToArray();
        }

        #endregion

        #region Simple Fields

        /// <summary>
        /// Looks the field up through TypeServices, so a context's runtime type can supply it. A
        /// failed lookup becomes MissingMemberException, the exception Binding's copy methods
        /// catch.
        /// </summary>
        public static object GetField(object source, string fieldName, BindingContext context)
        {
            FieldInfo fi = TypeServices.GetField( source, fieldName, context );
            if(fi == null)
            {
                throw new MissingMemberException( string.Format( "Object does not contain field '{0}'", fieldName ) );
            }
            return fi.GetValue( source );
        }

        public static object GetField(object source, string fieldName)
        {
            return GetField( source, fieldName, null );
        }

        /// <summary>
        /// On a boxed value type, FieldInfo.SetValue changes the boxed copy, which is why SetObject
        /// writes value-type owners back into their own owners.
        /// </summary>
        public static void SetField(object source, string fieldName, object value, BindingContext context)
        {
            FieldInfo fi = TypeServices.GetField( source, fieldName, context );
            if(fi == null)
            {
                throw new MissingMemberException( string.Format( "Object does not contain field '{0}'", fieldName ) );
            }
            fi.SetValue( source, value );
        }

        public static void SetField(object source, string fieldName, object value)
        {
            SetField( source, fieldName, value, null );
        }

        /// <summary>
        /// A missing field is reported here as ArgumentException, unlike GetField and SetField, so
        /// callers that catch MissingMemberException do not see it.
        /// </summary>
        public static Type GetFieldType(object source, string fieldName, BindingContext context)
        {
            FieldInfo fi = TypeServices.GetField( source, fieldName, context );
            if(fi == null)
            {
                throw new ArgumentException( string.Format( "Object does not contain field '{0}'", fieldName ) );
            }
            return fi.FieldType;
        }

        public static Type GetFieldType(object source, string fieldName)
        {
            return GetFieldType( source, fieldName, null );
        }

        #endregion

        #region Simple Properties

        /// <summary>
        /// index carries indexer arguments and is null for an ordinary property. A missing property
        /// becomes MissingMemberException.
        /// </summary>
        public static object GetProperty(object source, string propertyName, object[] index, BindingContext context)
        {
            PropertyInfo pi = TypeServices.GetProperty( source, propertyName, context );
            if(pi == null)
            {
                throw new MissingMemberException( string.Format( "Object does not contain property '{0}'", propertyName ) );
            }
            return pi.GetValue( source, index );
        }

        public static object GetProperty(object source, string propertyName, BindingContext context)
        {
            return GetProperty( source, propertyName, null, context );
        }

        public static object GetProperty(object source, string propertyName, object[] index)
        {
            return GetProperty( source, propertyName, index, null );
        }

        public static object GetProperty(object source, string propertyName)
        {
            return GetProperty( source, propertyName, null, null );
        }

        /// <summary>
        /// Uses the same lookup and failure as GetProperty. The value must suit the property type,
        /// because no conversion is done here.
        /// </summary>
        public static void SetProperty(object source, string propertyName, object value, object[] index, BindingContext context)
        {
            PropertyInfo pi = TypeServices.GetProperty( source, propertyName, context );
            if(pi == null)
            {
                throw new MissingMemberException( string.Format( "Object does not contain property '{0}'", propertyName ) );
            }
            pi.SetValue( source, value, index );
        }

        public static void SetProperty(object source, string propertyName, object value, BindingContext context)
        {
            SetProperty( source, propertyName, value, null, context );
        }

        public static void SetProperty(object source, string propertyName, object value, object[] index)
        {
            SetProperty( source, propertyName, value, index, null );
        }

        public static void SetProperty(object source, string propertyName, object value)
        {
            SetProperty( source, propertyName, value, null, null );
        }

        /// <summary>
        /// Like GetFieldType, this reports a missing property as ArgumentException rather than
        /// MissingMemberException.
        /// </summary>
        public static Type GetPropertyType(object source, string propertyName, BindingContext context)
        {
            PropertyInfo pi = TypeServices.GetProperty( source, propertyName, context );
            if(pi == null)
            {
                throw new ArgumentException( string.Format( "Object does not contain property '{0}'", propertyName ) );
            }
            return pi.PropertyType;
        }

        public static Type GetPropertyType(object source, string propertyName)
        {
            return GetPropertyType( source, propertyName, null );
        }

        #endregion
    }
}
