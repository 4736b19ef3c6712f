using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class CompressedImageNotAvailableException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public CompressedImageNotAvailableException() : base()
		{}

		public CompressedImageNotAvailableException(int errorNumber) : base(errorNumber)
		{}

		public CompressedImageNotAvailableException (string message): base(message){}

		public CompressedImageNotAvailableException (int errorNumber, string message) : base(errorNumber, message){}

		public CompressedImageNotAvailableException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private CompressedImageNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
