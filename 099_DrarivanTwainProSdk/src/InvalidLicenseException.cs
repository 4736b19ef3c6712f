/*
 * Exception type that ErrorHandler.HandleError throws for code 7023, an invalid license; each
 * constructor only forwards its arguments to the matching TwainProException constructor.
 */
using System;

using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// You don't have a valid license to use TwainPro.
	/// </summary>
    [Serializable()]
    public sealed class InvalidLicenseException : TwainProException 
    {
		public InvalidLicenseException() : base()
		{}

		public InvalidLicenseException(int errorNumber) : base(errorNumber)
		{}
		
		public InvalidLicenseException (string message): base(message){}

		public InvalidLicenseException (int errorNumber, string message) : base(errorNumber, message){}

		public InvalidLicenseException (string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Deserialization constructor; being private is enough because the class is sealed and the
		/// serialization formatter finds it by reflection.
		/// </summary>
		private InvalidLicenseException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
