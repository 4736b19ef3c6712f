/*
 * Exception type that ErrorHandler.HandleError throws for code 7006, when writing a file fails;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// File can't be written to.
	/// </summary>
    [Serializable()]
    public sealed class FileWriteException : TwainProException 
	{
		public FileWriteException() : base()
		{}

		public FileWriteException(int errorNumber) : base(errorNumber)
		{}
		
		public FileWriteException (string message): base(message){}

		public FileWriteException (int errorNumber, string message) : base(errorNumber, message){}

		public FileWriteException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private FileWriteException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
