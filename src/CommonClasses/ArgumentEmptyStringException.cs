namespace Special.CommonClasses {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    ///     <para>
    ///          The exception that is thrown when an empty string or null is passed to a 
    ///         method that does not accept it as a valid argument.
    ///     </para>
    /// </summary>
    public class ArgumentEmptyStringException : ArgumentException {

        /// <summary>
        ///     <para>
        ///         Default message of Exception.
        ///     </para>
        /// </summary>
        protected const string DefaultMessage = "The parameter cannot be an empty string or null.";


        /// <overload>
        ///     <para>
        ///         Initializes a new instance of the <see cref='Special.CommonClasses.ArgumentEmptyStringException'/> 
        ///         class.
        ///     </para>
        /// </overload>
        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentEmptyStringException'/> class.
        ///     </para>
        /// </summary>
        /// <param name="message">
        ///     Exception message
        /// </param>
        /// <param name="paramName">
        ///     The name of argument.
        /// </param>
        /// <param name="innerException">
        ///     Inner Exception.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentEmptyStringException(
            string message,
            string paramName,
            System.Exception innerException
        ) : base(message, paramName, innerException) {
        }

        /// <summary>
        ///     <para >
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentEmptyStringException' /> class.
        ///     </para>
        /// </summary>
        /// <param name="message">
        ///     Exception message.
        /// </param>
        /// <param name="paramName">
        ///     The name of argument.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentEmptyStringException(
            string message,
            string paramName
        ) : base(message, paramName) {
        }


        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentEmptyStringException'/> class.
        ///     </para>
        /// </summary>
        /// <param name="paramName">
        ///     The name of argument.
        /// </param>
        /// <param name="innerException">
        ///     Inner Exception.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentEmptyStringException(
            string paramName,
            System.Exception innerException
        ) : base(
            CommonServices.Resources.GetString(DefaultMessage),
            paramName, 
            innerException
        ) {
        }


        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentEmptyStringException' /> class.
        ///     </para>
        /// </summary>
        /// <param name="paramName">
        ///     The name of argument.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentEmptyStringException(
            string paramName
        ) : base(CommonServices.Resources.GetString(DefaultMessage), paramName) {
        }

        /// <summary>
        ///     <para>
        ///          Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentEmptyStringException'/> class.
        ///     </para>
        /// </summary>
        /// <param name="info">
        ///     A SerializationInfo indicating how to serialize the object.
        /// </param>
        /// <param name="context">
        ///     The contextual information about the source or destination.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        protected ArgumentEmptyStringException(
            SerializationInfo info,
            StreamingContext context
        ) : base(info, context) {
        }
    }
}
