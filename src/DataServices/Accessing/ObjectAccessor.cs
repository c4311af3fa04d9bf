/*
 * Keeps a source object, a path, a parser and a context together, so one path can be read
 * repeatedly through AccessingServices without passing them each time. Source and path may be set
 * after construction through their properties. They must be non-null and non-empty before
 * GetObjectByPath or GetPathObjects is called, because AccessingServices rejects them otherwise.
 * The parser is fixed at construction, while the context can be changed later.
 */
using Special.DataServices.Binding;

namespace Special.DataServices.Accessing
{
    public class ObjectAccessor
    {
        private PathParser pathParser;
        private BindingContext context;

        private object sourceObject;
        private string path;


        public ObjectAccessor(object sourceObject, string path, PathParser pathParser, BindingContext context)
        {
            // A null parser is replaced with the default when the object is built, unless a
            // context is given: AccessingServices then falls back to the context's own parser.
            if(pathParser == null && context == null)
            {
                this.pathParser = PathParser.DefaultPathParser;
            }
            else
            {
                this.pathParser = pathParser;
            }
            this.sourceObject = sourceObject;
            this.path = path;
            this.context = context;
        }

        public ObjectAccessor(object sourceObject, string path, PathParser pathParser) : this( sourceObject, path, pathParser, null )
        {
        }

        public ObjectAccessor(object sourceObject, string path) : this( sourceObject, path, null, null )
        {
        }

        public ObjectAccessor(PathParser pathParser, BindingContext context) : this( null, null, pathParser, context )
        {
        }

        public ObjectAccessor(PathParser pathParser) : this( null, null, pathParser, null )
        {
        }

        public ObjectAccessor() : this( null, null, null, null )
        {
        }




        /// <summary>
        /// May be null when a context was supplied without a parser. The parser is then chosen on
        /// each call, from the context in place at that moment or else the default.
        /// </summary>
        public PathParser PathParser
        {
            get
            {
                return pathParser;
            }
        }

        public BindingContext BindingContext
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
            }
        }

        public object SourceObject
        {
            get
            {
                return sourceObject;
            }
            set
            {
                sourceObject = value;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }



        /// <summary>
        /// Passes the stored settings straight through. With suppressExceptions set, a failed walk
        /// yields null, although a missing source or path still throws.
        /// </summary>
        public object GetObjectByPath(bool suppressExceptions)
        {
            return AccessingServices.GetObject( sourceObject, path, pathParser, context, suppressExceptions );
        }

        public object GetObjectByPath()
        {
            return AccessingServices.GetObject( sourceObject, path, pathParser, context, false );
        }

        public object[] GetPathObjects(bool suppressExceptions)
        {
            return AccessingServices.GetPathObjects( sourceObject, path, pathParser, context, suppressExceptions );
        }

        public object[] GetPathObjects()
        {
            return AccessingServices.GetPathObjects( sourceObject, path, pathParser, context, false );
        }
    }

}
