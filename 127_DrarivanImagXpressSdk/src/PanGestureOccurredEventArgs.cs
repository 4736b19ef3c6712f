using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Information about a completed pan gesture.
	/// </summary>
	public class PanGestureOccurredEventArgs : System.EventArgs
	{
		/// <summary>
		/// Total movement of the whole gesture, unlike the per-event delta in
		/// PanGestureOccurringEventArgs.
		/// </summary>
		private Point _totalDelta = new Point(0,0);

		/// <summary>
		/// Constructor for the class. Initializes member variables
		/// </summary>
		public PanGestureOccurredEventArgs()
		{
		}

		/// <summary>
		/// Copies the totals out of the native event info.
		/// </summary>
		internal PanGestureOccurredEventArgs(TouchPanEventInfo eventInfo)
		{
			_totalDelta.X = eventInfo.totalDeltaX;
			_totalDelta.Y = eventInfo.totalDeltaY;
		}

		/// <summary>
		/// Getter for the TotalDelta event argument.
		/// </summary>
        public Point TotalDelta
		{
			get
			{
				return _totalDelta;
			}
		}
	}
}
