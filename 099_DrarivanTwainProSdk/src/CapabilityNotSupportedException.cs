using System;

using System.Runtime.Serialization;



namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// A file can't be opened.
	/// </summary>
    [Serializable()]
    public sealed class CapabilityNotSupportedException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7002.
		/// </summary>
		public CapabilityNotSupportedException() : base()
		{}

		public CapabilityNotSupportedException(int errorNumber) : base(errorNumber)
		{}

		public CapabilityNotSupportedException (string message): base(message){}

		public CapabilityNotSupportedException (int errorNumber, string message) : base(errorNumber, message){}

		public CapabilityNotSupportedException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private CapabilityNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
