using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Unsecure filename path or extension Exception
	/// </summary>
	[Serializable]
    public sealed class FileSecurityException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of FileSecurityException.
        /// </summary>
		public FileSecurityException()
		{
		}


        /// <summary>
        /// Keeps only the error number; the message comes from the base class.
        /// </summary>
        public FileSecurityException(int errorNumber)
            : base(errorNumber)
        {
        }


        /// <summary>
        /// Initializes a new instance of FileSecurityException.
        /// </summary>
        /// <param name="message">Descriptive message for the exception</param>
        public FileSecurityException(string message)
            : base(message)
		{

		}
        /// <summary>
        /// ErrorHandler uses this overload with the number 3074 when a file path or extension is
        /// refused.
        /// </summary>
        public FileSecurityException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

        /// <summary>
		/// Initializes a new instance of FileSecurityException.
        /// </summary>
        /// <param name="message">Descriptive message for the exception</param>
		/// <param name="innerException">Inner Exception generating this exception</param>
        public FileSecurityException(string message, Exception innerException)
            : base(message, innerException)
		{

		}

        /// <summary>
        /// Constructs a new instance of the FileSecurityException class with serialized data.
        /// </summary>
        private FileSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}
	}
}
