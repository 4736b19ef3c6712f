using System;
using System.Runtime.Serialization;

namespace Drarivan.PrintProSdk
{
    /// <summary>
    /// Represents the exception thrown when a failure occurs during a printer driver function call.
    /// </summary>
	[Serializable]
	public sealed class PrinterDriverFailureException : PrintProException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDriverFailureException"/> class.
		/// </summary>
		public PrinterDriverFailureException() : base() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDriverFailureException"/> class.
		/// </summary>
		/// <param name="errorNumber">The error number that triggered the exception.</param>
		public PrinterDriverFailureException(int errorNumber) : base(errorNumber) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDriverFailureException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The string used to format the exception's message upon being thrown. </param>
		public PrinterDriverFailureException(string message) : base(message){}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDriverFailureException"/> class with a specified error message and error number.
		/// </summary>
		/// <param name="errorNumber">The error number that triggered the exception.</param>
		/// <param name="message">The string used to format the exception's message upon being thrown.</param>
		public PrinterDriverFailureException(int errorNumber, string message) : base(errorNumber,message){}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDriverFailureException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The string used to format the exception's message upon being thrown.</param>
		/// <param name="innerException">The reference to the inner exception that is the cause of this exception.</param>
		public PrinterDriverFailureException(string message, Exception innerException) : base(message, innerException) {}
	
		/// <summary>
		/// Serialization constructor, used when the exception is rebuilt from serialized data;
		/// being sealed, the class needs it only as private.
		/// </summary>
		private PrinterDriverFailureException(SerializationInfo info, StreamingContext context) : base(info, context){}
		
	}
}
