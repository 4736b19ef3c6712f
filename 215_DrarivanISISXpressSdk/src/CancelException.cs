using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Indicates a scan was cancelled by the user. This exception is thrown when the user
	/// presses the Cancel button. If a multi-page scan is underway, the exception will occur between scanned pages.
	/// </summary>
	/// <remarks>
	/// <para>
	///	When scanning has been cancelled, the driver ha been shut down and WrkrScanCancel must be called before scanning again.
	/// The cancel status will be reset after calling <see cref="Scanner.Scan()">Scan</see> or <see cref="WorkerImports.WrkrScanDocument">WrkrScanDocument</see>.
	/// </para>
	/// </remarks>
	[Serializable()]
	public sealed class CancelException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// The default constructor leaves Number at 0, and only the errorNumber overloads set it.
		/// </summary>
		public CancelException() : base()
		{

		}
	
		public CancelException(int errorNumber) : base(errorNumber)
		{
		
		}
	
		public CancelException(string message) : base(message)
		{
		
		}

		public CancelException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}

		public CancelException(string message, System.Exception innerException) : base(message, innerException)
		{
		
		}

		/// <summary>
		/// Deserialization goes through the base constructor, which does not restore Number.
		/// </summary>
		private CancelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
