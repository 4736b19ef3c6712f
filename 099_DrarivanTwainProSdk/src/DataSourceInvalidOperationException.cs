/*
 * Exception type that ErrorHandler.HandleError throws for code 7022, when the Data Source performs
 * an illegal operation; each constructor only forwards its arguments to the matching
 * TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;




namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// An operation was performed that isn't supported by the current Data Source.
	/// </summary>
    [Serializable()]
    public sealed class DataSourceInvalidOperationException : TwainProException 
	{
		public DataSourceInvalidOperationException() : base()
		{}

		public DataSourceInvalidOperationException(int errorNumber) : base(errorNumber)
		{}

		public DataSourceInvalidOperationException (string message): base(message){}

		public DataSourceInvalidOperationException (int errorNumber, string message) : base(errorNumber, message){}

		public DataSourceInvalidOperationException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private DataSourceInvalidOperationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
