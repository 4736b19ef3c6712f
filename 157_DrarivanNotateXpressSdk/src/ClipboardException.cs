using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Error opening file Exception
	/// </summary>
	[Serializable]
    public sealed class ClipboardException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of ClipboardException.
        /// </summary>
		public ClipboardException()
		{
		}

        /// <summary>
        /// Keeps the native error number and takes the message from the base class.
        /// </summary>
        public ClipboardException(int errorNumber)
            : base(errorNumber)
        {
        }


		/// <summary>
		/// Initializes a new instance of ClipboardException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		public ClipboardException(string message) : base(message)
		{

		}
        /// <summary>
        /// ErrorHandler uses this overload with the number 3009.
        /// </summary>
        public ClipboardException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

		/// <summary>
		/// Initializes a new instance of ClipboardException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		/// <param name="innerException">Inner Exception generating this exception</param>
		public ClipboardException(string message,Exception innerException) : base(message,innerException)
		{

		}

		/// <summary>
		/// Constructs a new instance of the ClipboardException class with serialized data.
		/// </summary>
		private ClipboardException(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
	}
}
