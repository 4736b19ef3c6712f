using System;
using System.Runtime.Serialization;

namespace Drarivan.PrintProSdk
{
    /// <summary>
    /// Represents the exception thrown when printing is disabled.
    /// </summary>
	[Serializable]
	public sealed class PrintingDisabledException : PrintProException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingDisabledException"/> class.
        /// </summary>
        public PrintingDisabledException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingDisabledException"/> class.
        /// </summary>
        /// <param name="errorNumber">The error number that triggered the exception.</param>
        public PrintingDisabledException(int errorNumber)
            : base(errorNumber)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingDisabledException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The string used to format the exception's message upon being thrown.</param>
        public PrintingDisabledException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingDisabledException"/> class with a specified error message and error number.
        /// </summary>
        /// <param name="errorNumber">The error number that triggered the exception.</param>
        /// <param name="message">The string used to format the exception's message upon being thrown.</param>
        public PrintingDisabledException(int errorNumber, string message)
            : base(errorNumber, message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingDisabledException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The string used to format the exception's message upon being thrown.</param>
        /// <param name="innerException">The reference to the inner exception that is the cause of this exception.</param>
        public PrintingDisabledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, used when the exception is rebuilt from serialized data; it
        /// passes everything to the base class and stays private since the class is sealed.
        /// </summary>
        private PrintingDisabledException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
