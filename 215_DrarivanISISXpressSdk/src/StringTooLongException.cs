using System;
using System.Runtime.Serialization;

namespace Drarivan.ISISXpressSdk
{
    /// <summary>Exception to be thrown when an attempted string operation exceeds the limit of a null-terminated C style character string.</summary>
    [Serializable()]
    public sealed class StringTooLongException : IsisXpressLibraryException
    {
        /// <summary>Initializes an instance of the <see cref="StringTooLongException"/> class.</summary>
        public StringTooLongException() { }
        /// <summary>
        /// Initializes an instance of the StringTooLongException class.
        /// </summary>
        public StringTooLongException(int errorNumber) : base(errorNumber) { }
        /// <summary>Initializes an instance of the <see cref="StringTooLongException"/> class.</summary>
        public StringTooLongException(string message) : base(message) { }
        /// <summary>
        /// Initializes an instance of the StringTooLongException class.
        /// </summary>
        public StringTooLongException(int errorNumber, string message) : base(errorNumber, message) { }
        /// <summary>Initializes an instance of the <see cref="StringTooLongException"/> class.</summary>
        public StringTooLongException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>Handles deserializing and initializing a <see cref="StringTooLongException"/> class.</summary>
        StringTooLongException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
