using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class SequenceException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public SequenceException() : base()
		{}

		public SequenceException(int errorNumber) : base(errorNumber)
		{}

		public SequenceException (string message): base(message){}

		public SequenceException (int errorNumber, string message) : base(errorNumber, message){}

		public SequenceException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private SequenceException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
