using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// An exception that is thrown by NotateXpress when the NotateXpress object cannot create automatic storage.
	/// </summary>
	[Serializable()]
	public sealed class UnableToCreateStorageException : NotateXpressException
	{
		/// <summary>
		/// This constructor creates an instance of the exception without 
		/// passing any error information to the instance.
		/// </summary>
		public UnableToCreateStorageException():base(){}

		/// <summary>
		/// This constructor creates an instance of the exception
		/// with an error number assoicated with the instance.
		/// </summary>
		/// <param name='errorNumber'>This integer contains the error associated with this instance.
		/// The ErrorNumber value is loaded into the protected variable in the NotateXpressException class.
		/// </param>
		public UnableToCreateStorageException(int errorNumber):base(errorNumber){}

		/// <summary>
		/// This constructor creates an instance of the exception
		/// with an error message assoicated with the instance.
		/// </summary>
		/// <param name='message'>This string contains the error message associated with this instance.
		/// The message is loaded into the protected variable in the NotateXpressException class.
		/// </param>
		public UnableToCreateStorageException(string message):base(message){}

		/// <summary>
		/// This constructor creates an instance of the exception
		/// with an error number and error message assoicated with the instance.
		/// </summary>
		/// <param name='errorNumber'>This integer will be associated with this instance.
		/// This will be loaded into the ErrorNumber property of the NotateXpressException object.</param>
		/// <param name='message'>This string contains the error message associated with this instance.
		/// The message is loaded into the protected variable in the NotateXpressException class.
		/// </param>
		public UnableToCreateStorageException(int errorNumber, string message):base(errorNumber,message){}

		/// <summary>
		/// This constructor creates an instance of the exception with a message and a reference to another exception
		/// that is considered the innerException of the current exception.
		/// </summary>
		/// <param name='message'>The error message that explains the reason for the exception.</param>
		/// <param name='innerException'>The exception that is the cause of the current exception.</param>
		public UnableToCreateStorageException(string message, Exception innerException): base(message,innerException){}

		/// <summary>
		/// This constructor is used by deserialization to reconstitute the exception object transmitted over a stream.
		/// </summary> 
		/// <param name='info'>The SerializationInfo which holds the serialized object data about the exception being thrown.</param>	
		/// <param name='context'>The StreamingContext contains contextual information about the source or destination.</param>
		private UnableToCreateStorageException(SerializationInfo info, StreamingContext context) : base(info,context){}
	}
}
