using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// The Exception that will be thrown when an incorrect attribute is assinged
    /// </summary>
    [Serializable()]
    public sealed class InvalidAttributeException : NotateXpressException
    {

        /// <summary>
        /// Default Inheritable constructor of the Exception class.
        /// </summary>
        public InvalidAttributeException() { }
        /// <summary>
        /// Optional Inheritable constructor of the Exception class.
        /// </summary>
        /// <param name="errorNumber">The error number that will be added to the error message.</param>
        public InvalidAttributeException(int errorNumber) : base(errorNumber)
        {}
        /// <summary>
        /// Optional Inheritable constructor of the Exception class.
        /// </summary>
        /// <param name="message">The message that will be displayed when the Exception is thrown.</param>
        public InvalidAttributeException(String message) : base(message)
        {}
        /// <summary>
        /// Optional Inheritable constructor of the Exception class.
        /// </summary>
        /// <param name="errorNumber">The error number that will be added to the error message.</param>
        /// <param name="message">The message that will be displayed when the Exception is thrown.</param>
        public InvalidAttributeException(int errorNumber, String message) : base(errorNumber, message)
        {}
        /// <summary>
        /// Optional Inheritable constructor of the Exception class.
        /// </summary>
        /// <param name="message">Explains the reason for the Exception.</param>
        ///  <param name="innerException">Inheritable member to nest Exceptions.</param>
        public InvalidAttributeException(String message, Exception innerException) : base(message, innerException)
        {}
        ///<summary>
        /// System.Runtime.Serialization.ISerializable constructor.
        ///</summary>
        ///<param name="info">Send constructor info.</param>
        ///<param name="context">Send constructor context.</param>
        private InvalidAttributeException(System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {}
    }
}
