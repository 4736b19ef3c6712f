using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	///  The image that was acquired has a bit depth that the file format doesn't support.
	/// </summary>
    [Serializable()]
    public sealed class InvalidBitDepthException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7019.
		/// </summary>
		public InvalidBitDepthException() : base()
		{}

		public InvalidBitDepthException(int errorNumber) : base(errorNumber)
		{}

		public InvalidBitDepthException (string message): base(message){}

		public InvalidBitDepthException (int errorNumber, string message) : base(errorNumber, message){}

		public InvalidBitDepthException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private InvalidBitDepthException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
