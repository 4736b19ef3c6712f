using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// You are trying to save the image to a type that require Pegasus dlls to save.
	/// </summary>
    [Serializable()]
    public sealed class PegasusFilesNotInstalledException : TwainProException 
    {
		/// <summary>
		/// Thrown for code 7011.
		/// </summary>
		public PegasusFilesNotInstalledException() : base()
		{}

		public PegasusFilesNotInstalledException(int errorNumber) : base(errorNumber)
		{}
		
		public PegasusFilesNotInstalledException (string message): base(message){}

		public PegasusFilesNotInstalledException (int errorNumber, string message) : base(errorNumber, message){}

		public PegasusFilesNotInstalledException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Private serialization constructor used when the exception is deserialized.
		/// </summary>
		private PegasusFilesNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context) {}

	}
}
