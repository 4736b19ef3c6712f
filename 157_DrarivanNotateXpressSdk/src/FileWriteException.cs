using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Error Writing File Exception
	/// </summary>
	[Serializable]
    public sealed class FileWriteException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of FileWriteException.
        /// </summary>
        public FileWriteException()
        {
        }


        /// <summary>
        /// Keeps only the error number; the message comes from the base class.
        /// </summary>
        public FileWriteException(int errorNumber)
            : base(errorNumber)
        {
        }


        /// <summary>
        /// Initializes a new instance of FileWriteException.
        /// </summary>
        /// <param name="message">Descriptive message for the exception</param>
        public FileWriteException(string message)
            : base(message)
        {

        }
        /// <summary>
        /// ErrorHandler uses this overload with the number 3008.
        /// </summary>
        public FileWriteException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of FileWriteException.
        /// </summary>
        /// <param name="message">Descriptive message for the exception</param>
        /// <param name="innerException">Inner Exception generating this exception</param>
        public FileWriteException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Constructs a new instance of the FileWriteException class with serialized data.
        /// </summary>
        private FileWriteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
