using System;

namespace Drarivan.ISISXpressSdk
{

	/// <summary>
	/// Indicates no scanned image is available. The WrkrScanDocument returned without producing a scanned image.
	/// </summary>
	/// <remarks>
	/// <para>
	/// After scanning you should always check for the null return value or call ScannedImages.Count before accessing scanned
	/// images.
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class  DibUnavailableException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// Only constructors that take errorNumber set Number, and the rest leave it at 0.
		/// </summary>
		public DibUnavailableException() : base()
		{

		}

		public DibUnavailableException(int errorNumber) : base( errorNumber)
		{
		
		}
	
		public DibUnavailableException(string message) : base(message)
		{
		
		}
		
		public DibUnavailableException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}
	
		public DibUnavailableException(string message, System.Exception innerException) : base(message, innerException)
		{
		
		}

		/// <summary>
		/// A deserialized instance reports Number as 0.
		/// </summary>
		private DibUnavailableException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
