using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class TiffTagItemNotFoundException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public TiffTagItemNotFoundException() : base()
		{}

		public TiffTagItemNotFoundException(int errorNumber) : base(errorNumber)
		{}

		public TiffTagItemNotFoundException (string message): base(message){}

		public TiffTagItemNotFoundException (int errorNumber, string message) : base(errorNumber, message){}

		public TiffTagItemNotFoundException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private TiffTagItemNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
