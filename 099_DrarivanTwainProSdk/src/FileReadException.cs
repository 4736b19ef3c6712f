/*
 * Exception type that ErrorHandler.HandleError throws for code 7026, when reading a file fails;
 * each constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be read.
	/// </summary>
    [Serializable()]
    public sealed class FileReadException : TwainProException 
	{
		public FileReadException() : base()
		{}

		public FileReadException(int errorNumber) : base(errorNumber)
		{}

		public FileReadException (string message): base(message){}

		public FileReadException (int errorNumber, string message) : base(errorNumber, message){}

		public FileReadException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private FileReadException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
