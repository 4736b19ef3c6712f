using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class StringIsTooLongException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public StringIsTooLongException() : base()
		{}

		public StringIsTooLongException(int errorNumber) : base(errorNumber)
		{}

		public StringIsTooLongException (string message): base(message){}

		public StringIsTooLongException (int errorNumber, string message) : base(errorNumber, message){}

		public StringIsTooLongException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private StringIsTooLongException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
