/*
 * Exception type that ErrorHandler.HandleError throws for code 7004, when the user cancels the
 * operation; each constructor only forwards its arguments to the matching TwainProException
 * constructor.
 */
using System;

using System.Runtime.Serialization;


namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// The user has cancelled the current operation.
	/// </summary>
    [Serializable()]
    public sealed class OperationCancelledException : TwainProException 
    {
		public OperationCancelledException() : base()
		{}

		public OperationCancelledException(int errorNumber) : base(errorNumber)
		{}

		public OperationCancelledException (string message): base(message){}

		public OperationCancelledException (int errorNumber, string message) : base(errorNumber, message){}

		public OperationCancelledException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private OperationCancelledException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
