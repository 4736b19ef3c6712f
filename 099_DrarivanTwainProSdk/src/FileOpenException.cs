/*
 * Exception type that ErrorHandler.HandleError throws for code 7002, when a file can't be opened;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class FileOpenException : TwainProException 
    {
		public FileOpenException() : base()
		{}

		public FileOpenException(int errorNumber) : base(errorNumber)
		{}

		public FileOpenException (string message): base(message){}

		public FileOpenException (int errorNumber, string message) : base(errorNumber, message){}

		public FileOpenException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private FileOpenException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
