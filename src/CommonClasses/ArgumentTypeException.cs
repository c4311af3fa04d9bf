namespace Special.CommonClasses {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    ///     <para>
    ///         The exception that is thrown when value of argument is not
    ///         of correct type.
    ///     </para>
    /// </summary>
    public class ArgumentTypeException : ArgumentException {

        /// <overload>
        ///     <para>
        ///         Initializes a new instance of the <see cref='Special.CommonClasses.ArgumentTypeException'/> 
        ///         class.
        ///     </para>
        /// </overload>
        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentTypeException'/> class.
        ///     </para>
        /// </summary>
        /// <param name="correctArgumentType">
        ///     The expected type of the argument.
        /// </param>
        /// <param name="argumentName">
        ///     The name of argument.
        /// </param>
        /// <param name="innerException">
        ///     Inner Exception.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentTypeException(
            Type correctArgumentType,
            string argumentName,
            System.Exception innerException
        ) : base(
            string.Format(
                CommonServices.Resources.GetString("Value should be of {0} type."),
                correctArgumentType.FullName
            ), 
            argumentName, 
            innerException
        ) {
        }

        /// <summary>
        ///     <para >
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentTypeException' /> class.
        ///     </para>
        /// </summary>
        /// <param name="correctArgumentType">
        ///     The expected type of the argument.
        /// </param>
        /// <param name="argumentName">
        ///     The name of argument.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentTypeException(
            Type correctArgumentType,
            string argumentName
        ) : base(
            string.Format(
                CommonServices.Resources.GetString("Value should be of {0} type."),
                correctArgumentType.FullName
            ), 
            argumentName
        ) {
        }


        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentTypeException'/> class.
        ///     </para>
        /// </summary>
        /// <param name="correctArgumentType">
        ///     The expected type of the argument.
        /// </param>
        /// <param name="message">
        ///     Exception message.
        /// </param>
        /// <param name="argumentName">
        ///     The name of argument.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentTypeException(
            Type correctArgumentType,
            string message,
            string argumentName
        ) : base(
            string.Format(
                CommonServices.Resources.GetString("Value should be of {0} type."),
                correctArgumentType.FullName
            ) + message, 
            argumentName
        ) {
        }


        /// <summary>
        ///     <para>
        ///         Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentTypeException' /> class.
        ///     </para>
        /// </summary>
        /// <param name="message">
        ///     Exception message.
        /// </param>
        /// <param name="argumentName">
        ///     The name of argument.
        /// </param>
        /// <param name="innerException">
        ///     Inner Exception.
        /// </param>
        /// <returns>
        ///     none.
        /// </returns>
        public ArgumentTypeException(
            string message,
            string argumentName,
            System.Exception innerException
        ) : base(message, argumentName, innerException) {
        }

        /// <summary>
        ///     <para>
        ///          Initializes a new instance of the 
        ///         <see cref='Special.CommonClasses.ArgumentTypeException'/> class.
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
        protected ArgumentTypeException(
            SerializationInfo info,
            StreamingContext context
        ) : base(info, context) {
        }
    }
}
