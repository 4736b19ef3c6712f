using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class TiffTagNotFoundException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public TiffTagNotFoundException() : base()
		{}

		public TiffTagNotFoundException(int errorNumber) : base(errorNumber)
		{}

		public TiffTagNotFoundException (string message): base(message){}

		public TiffTagNotFoundException (int errorNumber, string message) : base(errorNumber, message){}

		public TiffTagNotFoundException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private TiffTagNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
