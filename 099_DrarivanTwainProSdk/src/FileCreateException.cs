/*
 * Exception type that ErrorHandler.HandleError throws for code 7005, when a file can't be created;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be created.
	/// </summary>
    [Serializable()]
    public sealed class FileCreateException : TwainProException 
    {
		public FileCreateException() : base()
		{}

		public FileCreateException(int errorNumber) : base(errorNumber)
		{}
		
		public FileCreateException (string message): base(message){}

		public FileCreateException (int errorNumber, string message) : base(errorNumber, message){}

		public FileCreateException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private FileCreateException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
