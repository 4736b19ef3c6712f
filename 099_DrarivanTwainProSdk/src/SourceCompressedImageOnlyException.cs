using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class SourceCompressedImageOnlyException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public SourceCompressedImageOnlyException() : base()
		{}

		public SourceCompressedImageOnlyException(int errorNumber) : base(errorNumber)
		{}

		public SourceCompressedImageOnlyException (string message): base(message){}

		public SourceCompressedImageOnlyException (int errorNumber, string message) : base(errorNumber, message){}

		public SourceCompressedImageOnlyException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private SourceCompressedImageOnlyException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
