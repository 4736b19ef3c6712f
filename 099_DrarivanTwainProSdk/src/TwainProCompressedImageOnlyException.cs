using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// A TWAINPRO Compressed Image Only Exception
	/// </summary>
    [Serializable]
    public sealed class TwainProCompressedImageOnlyException : TwainProException
    {
        /// <summary>
		/// Initializes a new instance of the TwainProCompressedImageOnlyException with no properties assigned.
		/// </summary>
		public TwainProCompressedImageOnlyException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the TwainProCompressedImageOnlyException with the given error number.
		/// </summary>
		public TwainProCompressedImageOnlyException(int errorNumber) : base(errorNumber)
		{
		}

		/// <summary>
		/// Initializes a new instance of the TwainProCompressedImageOnlyExceptionwith the given message.
		/// </summary>
		public TwainProCompressedImageOnlyException(string message) : base(message)
		{
		}
		/// <summary>
		/// Initializes a new instance of the TwainProCompressedImageOnlyException with the given errorNumber and messages.
		/// </summary>
		public TwainProCompressedImageOnlyException(int errorNumber, string message) : base(errorNumber, message)
		{
		}

        /// <summary>
        /// Initializes a new instance of the TwainProCompressedImageOnlyExceptionwith the given message and inner exception.
        /// </summary>
		public TwainProCompressedImageOnlyException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Serialization constructor
        /// </summary>
        private TwainProCompressedImageOnlyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
	}
}
