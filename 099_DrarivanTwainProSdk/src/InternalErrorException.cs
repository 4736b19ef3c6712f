/*
 * Exception type that ErrorHandler.HandleError throws for code 7018, an internal error; each
 * constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// Something unexpected went wrong in the program.
	/// </summary>
    [Serializable()]
    public sealed class InternalErrorException : TwainProException 
 	{
		public InternalErrorException() : base()
		{}

		public InternalErrorException(int errorNumber) : base(errorNumber)
		{}
		
		public InternalErrorException (string message): base(message){}

		public InternalErrorException (int errorNumber, string message) : base(errorNumber, message){}

		public InternalErrorException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private InternalErrorException(SerializationInfo info, StreamingContext context) : base(info, context) {}
       }
}
