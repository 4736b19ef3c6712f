using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Error opening file Exception
	/// </summary>
	[Serializable]
    public sealed class DuplicateItemException : NotateXpressException
	{
        /// <summary>
        /// Initializes a new instance of DuplicateItemException.
        /// </summary>
		public DuplicateItemException()
		{
		}

        /// <summary>
        /// Keeps the native error number and takes the message from the base class.
        /// </summary>
        public DuplicateItemException(int errorNumber)
            : base(errorNumber)
        {
        }


		/// <summary>
		/// Initializes a new instance of DuplicateItemException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		public DuplicateItemException(string message) : base(message)
		{

		}
        /// <summary>
        /// ErrorHandler uses this overload with the number 3009.
        /// </summary>
        public DuplicateItemException(int errorNumber, string message)
            : base(errorNumber, message)
        {
        }

		/// <summary>
		/// Initializes a new instance of DuplicateItemException.
		/// </summary>
		/// <param name="message">Descriptive message for the exception</param>
		/// <param name="innerException">Inner Exception generating this exception</param>
		public DuplicateItemException(string message,Exception innerException) : base(message,innerException)
		{

		}

		/// <summary>
		/// Constructs a new instance of the DuplicateItemException class with serialized data.
		/// </summary>
		private DuplicateItemException(SerializationInfo info,StreamingContext context) : base(info,context)
		{
		}
	}
}
