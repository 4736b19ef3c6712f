using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// An exception used when the encoder cannot work with the given file format.
	/// </summary>
    [Serializable]
	public sealed class UnsupportedFileFormatException : TwainProException
    {
        /// <summary>
		/// Initializes a new instance of the UnsupportedFileFormatException with no properties assigned.
		/// </summary>
		public UnsupportedFileFormatException()
		{
		}

        /// <summary>
		/// Initializes a new instance of the UnsupportedFileFormatException with the given error number.
		/// </summary>
		public UnsupportedFileFormatException(int errorNumber) : base(errorNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UnsupportedFileFormatExceptionwith the given message.
        /// </summary>
        public UnsupportedFileFormatException(string message) : base(message)
        {
        }
        /// <summary>
        /// Initializes a new instance of the UnsupportedFileFormatException with the given errorNumber and messages.
        /// </summary>
        public UnsupportedFileFormatException(int errorNumber, string message) : base(errorNumber, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UnsupportedFileFormatExceptionwith the given message and inner exception.
        /// </summary>
        public UnsupportedFileFormatException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Serialization constructor
        /// </summary>
        private UnsupportedFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
