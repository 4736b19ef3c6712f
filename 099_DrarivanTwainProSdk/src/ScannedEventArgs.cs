using System;
using System.Windows.Forms;

namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// Event arguments that will be passed when the Scan event is fired.
	/// </summary>
	public class ScannedEventArgs : EventArgs
	{
		// used for the event args
		private bool cancel=false;
		/// <summary>
		/// Null until a page is delivered; the setter lets the raiser attach the image after
		/// constructing the args.
		/// </summary>
		private ScannedImage scannedImage;
		private int pendingTransfers;


		/// <summary>
		/// Gets or sets a value indicating whether to cancel all transfers, including the one in this event.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		/// <summary>
		/// Gets the count of pages waiting to be transferred.
		/// </summary>
		public int PendingTransfers
		{
			get { return pendingTransfers; }
		}

		/// <summary>
		/// Gets the scanned image from the EventArgs.
		/// </summary>
		public ScannedImage ScannedImage
		{
			get { return scannedImage; }
			set { scannedImage = value; }
		}

		/// <summary>
		/// Internal so that only the library sets the count; callers read it through
		/// PendingTransfers.
		/// </summary>
		internal void SetPendingTransfers(int newVal)
		{
			pendingTransfers = newVal;
		}
	}
}
