using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// A ValueOutOfRange exception
	/// </summary>
    [Serializable]
	public sealed class ValueOutOfRangeException : TwainProException
    {
        /// <summary>
		/// Initializes a new instance of the ValueOutOfRangeException with no properties assigned.
		/// </summary>
		public ValueOutOfRangeException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ValueOutOfRangeException with the given error number.
		/// </summary>
		public ValueOutOfRangeException(int errorNumber) : base(errorNumber)
		{
		}


        /// <summary>
        /// Initializes a new instance of the ValueOutOfRangeExceptionwith the given message.
        /// </summary>
        public ValueOutOfRangeException(string message) : base(message)
        {
        }



        /// <summary>
        /// Initializes a new instance of the ValueOutOfRangeException with the given errorNumber and messages.
        /// </summary>
        public ValueOutOfRangeException(int errorNumber, string message) : base(errorNumber, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValueOutOfRangeExceptionwith the given message and inner exception.
        /// </summary>
		public ValueOutOfRangeException(string message, Exception innerException) : base(message, innerException)
		{
		}
		/// <summary>
		/// Serialization constructor
		/// </summary>
		private ValueOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}
	}
}
