using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// Your computer doesn't have enough memory available to perform the operation you just tried.  
	/// </summary>
    [Serializable()]
    public sealed class OutOfMemoryException : TwainProException 
    {
		/// <summary>
		/// Hides System.OutOfMemoryException within this namespace, and is thrown for code 7003.
		/// </summary>
		public OutOfMemoryException() : base()
		{}

		public OutOfMemoryException(int errorNumber) : base(errorNumber)
		{}
		
		public OutOfMemoryException (string message): base(message){}

		public OutOfMemoryException (int errorNumber, string message) : base(errorNumber, message){}

		public OutOfMemoryException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private OutOfMemoryException(SerializationInfo info, StreamingContext context) : base(info, context) {}

	}
}
