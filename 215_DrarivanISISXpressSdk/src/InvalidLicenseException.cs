using System;

namespace Drarivan.ISISXpressSdk
{

	/// <summary>
	/// Indicates a License is required for ISISXpress.
	/// </summary>
	/// <remarks>
	/// <para>
	///	All ISISxpress exceptions inherit from the Exception Class. Before continuing with ISISX development
	/// you must acquire a valid demo or development license.
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class InvalidLicenseException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// Number is set only by the errorNumber overloads.
		/// </summary>
		public InvalidLicenseException() : base()
		{
		}

		public InvalidLicenseException(int errorNumber) : base(errorNumber)
		{
		
		}
	
		public InvalidLicenseException(string message) : base(message)
		{
		}
		
		public InvalidLicenseException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}

		public InvalidLicenseException(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Serialization does not keep Number.
		/// </summary>
		private InvalidLicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
