using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class ClipboardException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public ClipboardException() : base()
		{}

		public ClipboardException(int errorNumber) : base(errorNumber)
		{}

		public ClipboardException (string message): base(message){}

		public ClipboardException (int errorNumber, string message) : base(errorNumber, message){}

		public ClipboardException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private ClipboardException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
