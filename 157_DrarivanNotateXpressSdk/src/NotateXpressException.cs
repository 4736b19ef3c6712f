namespace Drarivan.NotateXpressSdk
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Exception code that matches the base class exception errorNumbers.
	/// </summary>
	[Serializable]
	public class NotateXpressException : System.ApplicationException
	{
		/// <summary>
		/// Stays 0 unless an errorNumber constructor is used. It is not written to
		/// SerializationInfo, so a deserialized exception reports 0.
		/// </summary>
		int lclerrorNumber = 0;
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        public NotateXpressException() : base()
		{
		}
        /// <summary>
        /// Exception constructor that passes the error number down to the base exception.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the error number.
        /// </param>
		public NotateXpressException(int errorNumber ) : base()
		{
			// The base gets no message here, so Message is the default ApplicationException text.
			lclerrorNumber = errorNumber;
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public NotateXpressException(string message ) : base(message)
		{
		}
        /// <summary>
        /// Exception constructor that passes the error number down to the base exception.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the error number.
        /// </param>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public NotateXpressException(int errorNumber, string message) : base(message)
		{
			// Only these errorNumber constructors set Number; the message and inner-exception
			// overloads leave it at 0.
			lclerrorNumber = errorNumber;
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
        /// <param name="innerException">
        /// Specifies the inner exception.
        /// </param>
		public NotateXpressException(string message, System.Exception innerException ) : base(message, innerException )
		{
		}

        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="info">
        /// Specifies the serialization info.
        /// </param>
        /// <param name="context">
        /// Specifies the streaming context.
        /// </param>
		protected NotateXpressException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// This property returns the errornumber of this exception.
		/// </summary>
		public int Number
		{
			// Read-only: Number is fixed when the exception is constructed.
			get
			{
				return lclerrorNumber;
			}
		} // End of the Number property

	} // End of the NotateXpressException class

    /// <summary>
    /// The exception that is thrown when an attempt is made to reference a page that is
    /// not available.
    /// </summary>
    [Serializable]
    public sealed class PageNotFoundException : NotateXpressException
	{
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
		public PageNotFoundException() : base()
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
		public PageNotFoundException(int errorNumber) : base(errorNumber)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public PageNotFoundException(string message) : base(message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public PageNotFoundException(int errorNumber, string message) : base(errorNumber, message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
        /// <param name="innerException">
        /// Specifies the inner exception.
        /// </param>
		public PageNotFoundException(string message, Exception innerException) : base(message, innerException )
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="info">
        /// Specifies the serialization info.
        /// </param>
        /// <param name="context">
        /// Specifies the streaming context.
        /// </param>
		private PageNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

	} // End of the PageNotFoundException class
    
    /// <summary>
    /// The exception that is thrown when an attempt is made to reference an object and that
    /// object currently does not exist or has not been connected to any document
    /// </summary>
    [Serializable]
    public sealed class ObjectNotConnectedException : NotateXpressException
	{
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
		public ObjectNotConnectedException() : base()
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
		public ObjectNotConnectedException(int errorNumber) : base(errorNumber)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public ObjectNotConnectedException(string message) : base(message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public ObjectNotConnectedException(int errorNumber, string message) : base(errorNumber, message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
        /// <param name="innerException">
        /// Specifies the inner exception.
        /// </param>
		public ObjectNotConnectedException(string message, Exception innerException) : base(message, innerException )
		{
		}

        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="info">
        /// Specifies the serialization info.
        /// </param>
        /// <param name="context">
        /// Specifies the streaming context.
        /// </param>
		private ObjectNotConnectedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	} // End of the ObjectNotConnectedException class

    /// <summary>
    /// The exception that is thrown when there is insufficient memory to continue the execution of
    /// a method
    /// </summary>
    [Serializable]
    public sealed class OutOfMemoryException : NotateXpressException
	{
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
		public OutOfMemoryException() : base()
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
		public OutOfMemoryException(int errorNumber) : base(errorNumber)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public OutOfMemoryException(string message) : base(message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public OutOfMemoryException(int errorNumber, string message) : base(errorNumber, message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
        /// <param name="innerException">
        /// Specifies the inner exception.
        /// </param>
		public OutOfMemoryException(string message, Exception innerException) : base(message, innerException )
		{
		}

        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="info">
        /// Specifies the serialization info.
        /// </param>
        /// <param name="context">
        /// Specifies the streaming context.
        /// </param>
		private OutOfMemoryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	} // End of the OutOfMemoryException class

    /// <summary>
    /// The exception that is thrown when action is not supported.
    /// </summary>
    [Serializable]
    public sealed class NotSupportedException : NotateXpressException
	{
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
		public NotSupportedException() : base()
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
		public NotSupportedException(int errorNumber) : base(errorNumber)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public NotSupportedException(string message) : base(message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="errorNumber">
        /// Specifies the exception's error number.
        /// </param>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
		public NotSupportedException(int errorNumber, string message) : base(errorNumber, message)
		{
		}
        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="message">
        /// Specifies the exception's message.
        /// </param>
        /// <param name="innerException">
        /// Specifies the inner exception.
        /// </param>
		public NotSupportedException(string message, Exception innerException ) : base(message, innerException )
		{
		}

        /// <summary>
        /// Standard exception constructor to implement default behavior.
        /// </summary>
        /// <param name="info">
        /// Specifies the serialization info.
        /// </param>
        /// <param name="context">
        /// Specifies the streaming context.
        /// </param>
		private NotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	} // End of the NotSupportedException class
} // End of the Namespace declaration
