/*
 * Exception type that ErrorHandler.HandleError throws for code 7015; inside this namespace its
 * unqualified name resolves to this class rather than System.IndexOutOfRangeException, and each
 * constructor only forwards its arguments to TwainProException.
 */
using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// An index is out of range. 
	/// </summary>
    [Serializable()]
    public sealed class IndexOutOfRangeException : TwainProException 
    {
		public IndexOutOfRangeException() : base()
		{}

		public IndexOutOfRangeException(int errorNumber) : base(errorNumber)
		{}

		public IndexOutOfRangeException (string message): base(message){}

		public IndexOutOfRangeException (int errorNumber, string message) : base(errorNumber, message){}

		public IndexOutOfRangeException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; private is enough because the class is sealed.
		/// </summary>
		private IndexOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
