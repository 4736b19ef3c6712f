using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Provides data for the FeederEmpty event.
	/// </summary>
	public class FeederEmptyEventArgs : System.EventArgs
	{
		/// <summary>
		/// Both fields start at their defaults, so StopScan is false until the notify handler sets
		/// it.
		/// </summary>
		private int		lclPageNumber;
		private bool	lclStopScan;

		/// <summary>
		/// Gets the page number of the scanned image that is causing the event to fire.
		/// </summary>
		/// <value>
		/// A System.Int32 containing the page number that is causing the event to fire. 
		/// There are no units for this value.
		/// </value>
		public int PageNumber
		{
			get{ return lclPageNumber;}
			// The setter is public so the notify handler can fill in the page number it received
			// from the driver.
			set{ lclPageNumber = value;}
		}

		/// <summary>
		///		Gets or sets whether or not the scanning process should stop.
		/// </summary>
		/// 
		/// <value>
		///		Set this value to true to prevent any further scanning.  Set it to
		///		false to continue scanning.  The default value is true.
		/// </value>
		public bool StopScan
		{
			// The notify handler sets this to true before raising the event, so the scan stops
			// unless a subscriber clears it.
			get
			{
				return lclStopScan;
			}
			set
			{
				lclStopScan = value;
			}
		}
	}
}
