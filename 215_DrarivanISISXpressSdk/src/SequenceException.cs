using System;
using System.Runtime.Serialization;

namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Exception thrown when an action is performed which conflicts with the current state.
    /// </summary>
    [Serializable()]
    public sealed class SequenceException : IsisXpressLibraryException
    {
        /// <summary>Initializes an instance of the <see cref="SequenceException"/> class.</summary>
        public SequenceException() { }
        /// <summary>
            /// Initializes an instance of the SequenceException class.
        /// </summary>
        public SequenceException(int errorNumber) : base(errorNumber) { }
        /// <summary>Initializes an instance of the <see cref="SequenceException"/> class.</summary>
        public SequenceException(string message) : base(message) { }
        /// <summary>
            /// Initializes an instance of the SequenceException class.
        /// </summary>
        public SequenceException(int errorNumber, string message) : base(errorNumber, message) { }
        /// <summary>Initializes an instance of the <see cref="SequenceException"/> class.</summary>
        public SequenceException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>Handles deserializing and initializing a <see cref="SequenceException"/> class.</summary>
        SequenceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
