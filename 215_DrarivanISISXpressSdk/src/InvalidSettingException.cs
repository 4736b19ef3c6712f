using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Indicates the specified ISIS control value is invalid for the scanning source. Verify the setting 
	/// with the GetCapability method. An example would be to scan in a color mode when the scanner or scan source is monochrome only.
	/// </summary>
	/// <remarks>
	/// <para>
	/// All ISISxpress exceptions inherit from the Exception Class. The InvalidSettingException class 
	/// is thrown by many of the ISIS properties and functions.
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class InvalidSettingException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// Number stays 0 unless an errorNumber overload is used.
		/// </summary>
		public InvalidSettingException() : base()
		{}

		public InvalidSettingException(int errorNumber) : base(errorNumber)
		{}

		public InvalidSettingException(string message) : base(message)
		{}

		public InvalidSettingException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public InvalidSettingException(string message, System.Exception innerException) : base(message, innerException)
		{}

		/// <summary>
		/// Number is lost on deserialization.
		/// </summary>
		private InvalidSettingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{}
	}
}
