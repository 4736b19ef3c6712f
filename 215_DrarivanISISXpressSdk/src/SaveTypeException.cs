using System;
using System.Runtime.Serialization;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Exception to be thrown when the image cannot be saved in the format specified by the <see cref="Drarivan.ISISXpressSdk.Output.FileType">Output</see> class's FileType property.
    /// </summary>
    [Serializable()]
    public sealed class SaveTypeException : IsisXpressLibraryException
    {
        /// <summary>Initializes an instance of the <see cref="SaveTypeException"/> class.</summary>
        public SaveTypeException() { }
        /// <summary>
        /// Initializes an instance of the SaveTypeException class.
        /// </summary>
        public SaveTypeException(int errorNumber) : base(errorNumber) { }
        /// <summary>Initializes an instance of the <see cref="SaveTypeException"/> class.</summary>
        public SaveTypeException(string message) : base(message) { }
        /// <summary>
        /// Initializes an instance of the SaveTypeException class.
        /// </summary>
        public SaveTypeException(int errorNumber, string message) : base(errorNumber, message) { }
        /// <summary>Initializes an instance of the <see cref="SaveTypeException"/> class.</summary>
        public SaveTypeException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>Handles deserializing and initializing a <see cref="SaveTypeException"/> class.</summary>
        SaveTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    }
}
