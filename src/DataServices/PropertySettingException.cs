using System;
using System.Runtime.Serialization;
using Special.CommonClasses;

namespace Special.DataServices {
    /// <summary>
    /// The exception that is thrown when setting a property of an object failed.
    /// </summary>
    public class PropertySettingException : Exception {

        /// <summary>
        /// Set only by the public constructors; read back through the properties below.
        /// </summary>
        object target;
        string propertyName;
        object value;


        /// <summary>
        /// Builds the message from all three arguments through ObjectOperations.ToString and also
        /// keeps them for the Target, PropertyName and Value properties.
        /// </summary>
        public PropertySettingException(
            object target,
            string propertyName,
            object value,
            Exception innerException
        ) : base((
            "At object '"  + ObjectOperations.ToString(target) + "' : " +
            "cannot set property '" + ObjectOperations.ToString(propertyName) + 
            "' to value " + ObjectOperations.ToString(value)), innerException
        ) {
            this.target = target;
            this.propertyName = propertyName;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Special.DataServices.PropertySettingException"/> class.
        /// </summary>
        /// <param name="info">
        /// A SerializationInfo indicating how to serialize the object.
        /// </param>
        /// <param name="context">
        /// The contextual information about the source or destination.
        /// </param>
        /// <returns>
        /// none
        /// </returns>
        protected PropertySettingException(
            SerializationInfo info,
            StreamingContext context
        ) : base(info, context) {

        }


        /// <overload>
        /// Initializes a new instance of the <see cref="Special.DataServices.PropertySettingException"/> 
        /// class.
        /// </overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="Special.DataServices.PropertySettingException"/> 
        /// class.
        /// </summary>
        /// <param name="target">
        /// The object whose property could not be set.
        /// </param>
        /// <param name="propertyName">
        /// The name of the property that could not be set.
        /// </param>
        /// <param name="value">
        /// The value that could not be assigned.
        /// </param>
        /// <returns>
        /// none
        /// </returns>
        public PropertySettingException(
            object target,
            string propertyName,
            object value
        ) : this(target, propertyName, value, null) {
        }

        /// <summary>
        /// The object whose property was being set, as passed to the constructor.
        /// </summary>
        public object Target {
            get {
                return target;
            }
        }

        /// <summary>
        /// The name of the property that could not be set, as passed to the constructor.
        /// </summary>
        public string PropertyName {
            get {
                return propertyName;
            }
        }

        /// <summary>
        /// The value that was being assigned, as passed to the constructor.
        /// </summary>
        public object Value {
            get {
                return value;
            }
        }
    }
}
