using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// A DllLoad exception
	/// </summary>
    [Serializable]
	public sealed class TwainDllLoadException : TwainProException
	{
		/// <summary>
		/// Initializes a new instance of the TwainDllLoadException with no properties assigned.
		/// </summary>
		public TwainDllLoadException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the TwainDllLoadException with the given error number.
		/// </summary>
		public TwainDllLoadException(int errorNumber) : base(errorNumber)
		{
		}

		/// <summary>
		/// Initializes a new instance of the TwainDllLoadExceptionwith the given message.
		/// </summary>
		public TwainDllLoadException(string message) : base(message)
		{
		}
		/// <summary>
		/// Initializes a new instance of the TwainDllLoadException with the given errorNumber and messages.
		/// </summary>
		public TwainDllLoadException(int errorNumber, string message) : base(errorNumber, message)
		{
		}

        /// <summary>
        /// Initializes a new instance of the TwainDllLoadExceptionwith the given message and inner exception.
        /// </summary>
        public TwainDllLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Serialization constructor
        /// </summary>
        private TwainDllLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
