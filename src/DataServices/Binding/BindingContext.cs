/*
 * Carries settings that the access and binding code consult. These are the parser for member
 * paths, which may stay null so that callers fall back to PathParser.DefaultPathParser, a
 * collection of runtime type providers that TypeServices looks up by source object, and a
 * collection of type converters. Both collections are created with the context and cannot be
 * replaced.
 */
using System.Xml.Serialization;

using Special.DataServices.Accessing;

namespace Special.DataServices.Binding
{
    public class BindingContext
    {
        private PathParser pathParser;

        RuntimeTypeProviderCollection runtimeTypeProviders = new RuntimeTypeProviderCollection();
        TypeConverterCollection typeConverters = new TypeConverterCollection();

        public BindingContext()
        {
        }

        
        
        public RuntimeTypeProviderCollection RuntimeTypeProviders
        {
            get
            {
                return runtimeTypeProviders;
            }
        }

        public TypeConverterCollection TypeConverters
        {
            get
            {
                return typeConverters;
            }
        }

        public PathParser PathParser
        {
            get
            {
                return pathParser;
            }
            set
            {
                pathParser = value;
            }
        }
    }
}
