using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// The base TwainPro exception. This exception is thrown when the environment
	/// throws a generic exception.
	/// </summary>
    [Serializable]
	public class TwainProException : ApplicationException
	{
		/// <summary>
		/// Stays 0 when a constructor without a number is used, so 0 also covers "no number given".
		/// </summary>
		private int errorNumber;

		/// <summary>
		/// Initializes a new instance of the TwainProException with no properties assigned.
		/// </summary>
		public TwainProException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the TwainProException with the given ErrorNumber and Message.
		/// </summary>
		public TwainProException(int number, string message): base(message)
		{
			// Both numbered constructors store the number on this class, which is the only place
			// ErrorNumber reads from.
			this.errorNumber = number;
		}

		/// <summary>
		/// Initializes a new instance of the TwainProException with the given error number.
		/// </summary>
		public TwainProException(int number)
		{
			this.errorNumber = number;
		}

		/// <summary>
		/// Initializes a new instance of the TwainProException with the given message.
		/// </summary>
		public TwainProException(string message) : base(message)
		{
		}

        /// <summary>
        /// Initializes a new instance of the TwainProException with the given message and inner exception.
        /// </summary>
        public TwainProException(string message, System.Exception inner) : base(message, inner)
        {   
        }

		/// <summary>
		/// Gets the Error Number
		/// </summary>
		public int ErrorNumber
		{
			// ErrorNumber has no setter, so it is fixed once the constructor has run.
			get
			{
				return errorNumber;
			}
		}


        /// <summary>
        /// Serialization constructor
        /// </summary>
        protected TwainProException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
