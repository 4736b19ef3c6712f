using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Error opening file Exception
	/// </summary>
	[Serializable]
    public sealed class FileOpenException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of FileOpenException.
        /// </summary>
		public FileOpenException()
		{
		}

        /// <summary>
        /// Keeps the native error number and takes the message from the base class.
        /// </summary>
        public FileOpenException(int errorNumber)
            : base(errorNumber)
        {
        }


		/// <summary>
		/// Initializes a new instance of FileOpenException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		public FileOpenException(string message) : base(message)
		{

		}
        /// <summary>
        /// ErrorHandler uses this overload with the number 3009.
        /// </summary>
        public FileOpenException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

		/// <summary>
		/// Initializes a new instance of FileOpenException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		/// <param name="innerException">Inner Exception generating this exception</param>
		public FileOpenException(string message,Exception innerException) : base(message,innerException)
		{

		}

		/// <summary>
		/// Constructs a new instance of the FileOpenException class with serialized data.
		/// </summary>
		private FileOpenException(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
	}
}
