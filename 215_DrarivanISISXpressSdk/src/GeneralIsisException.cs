/*
 * ErrorHandler throws this exception type for code 10017, and also, numbered 10100, for any code
 * it does not recognise. It adds nothing to its base class.
 */
using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Indicates a general error occurred. Call WrkrGetScanErrorString to determine the error.
	/// </summary>
	[Serializable()]
	public sealed class GeneralIsisException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		public GeneralIsisException() : base()
		{

		}

		public GeneralIsisException(int errorNumber) : base(errorNumber)
		{
		
		}

		public GeneralIsisException(string message) : base(message)
		{

		}

		public GeneralIsisException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}


		public GeneralIsisException(string message, System.Exception innerException) : base(message, innerException)
		{

		}

		/// <summary>
		/// Used only for deserialization, where the base class restores the message.
		/// </summary>
		private GeneralIsisException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

	}
}
