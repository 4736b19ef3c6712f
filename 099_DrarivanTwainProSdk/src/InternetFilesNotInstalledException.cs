/*
 * Exception type that ErrorHandler.HandleError throws for code 7012, when the internet support
 * files are missing; each constructor only forwards its arguments to the matching
 * TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	///  The TwainPro internet dlls are not installed.
	/// </summary>
    [Serializable()]
    public sealed class InternetFilesNotInstalledException : TwainProException 
    {
		public InternetFilesNotInstalledException() : base()
		{}

		public InternetFilesNotInstalledException(int errorNumber) : base(errorNumber)
		{}
		
		public InternetFilesNotInstalledException (string message): base(message){}

		public InternetFilesNotInstalledException (int errorNumber, string message) : base(errorNumber, message){}

		public InternetFilesNotInstalledException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// formatter finds it by reflection.
		/// </summary>
		private InternetFilesNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
