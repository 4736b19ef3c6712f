using System;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Provides information to the event and allows you to cancel a scan.
	/// </summary>
	public class ScanningEventArgs : System.EventArgs
	{
		/* private variables */
		private bool cancel = false;
		private ScannedImageData scannedImageData;
		private int pendingTransfers;



		/* public properties */

		/// <summary>
		/// The property Cancel gets or sets a bool to determine whether or not the image scanning process should continue. 
		/// You will be able to set the Cancel to true (or false, indirectly by just not setting it to be true) if you wish to cancel the event,
		/// but this will not cancel the scanning process.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		/// <summary>
		/// The number of transfers still pending, as set by SetPendingTransfers. This class never
		/// sets it from anywhere else.
		/// </summary>
		public int PendingTransfers
		{
			get
			{
				return pendingTransfers;
			}
		}

		/// <summary>
		/// scannedImageData
		/// </summary>
		public ScannedImageData ScannedImageData
		{
			get
			{
				return this.scannedImageData;
			}
			// This is settable, so a handler can replace the data that other handlers see.
			set
			{
				this.scannedImageData = value;
			}
		}


		/* internal methods */
		internal void SetPendingTransfers(int newVal)
		{
			pendingTransfers = newVal;
		}
	}
}
