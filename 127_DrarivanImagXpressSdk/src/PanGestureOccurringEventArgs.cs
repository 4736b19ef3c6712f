using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Information about a pan gesture in progress.
	/// </summary>
	public class PanGestureOccurringEventArgs : System.EventArgs
	{
		private Point _delta = new Point(0,0);
		/// <summary>
		/// Stays (0,0) when no inertia is reported, and HasInertia relies on that.
		/// </summary>
		private Point _inertiaVector = new Point(0,0);

		/// <summary>
		/// Constructor for the class. Initializes member variables
		/// </summary>
		public PanGestureOccurringEventArgs()
		{
		}

		internal PanGestureOccurringEventArgs(TouchPanEventInfo eventInfo)
		{
			_delta.X = eventInfo.deltaX;
			_delta.Y = eventInfo.deltaY;
			_inertiaVector.X = eventInfo.inertiaVectorX;
			_inertiaVector.Y = eventInfo.inertiaVectorY;
		}

		/// <summary>
		/// Getter for the DeltaSinceLastEventFiring argument.
		/// </summary>
        public Point DeltaSinceLastEventFiring
		{
			get
			{
				return _delta;
			}
		}

		/// <summary>
		/// Getter for the InertialVector argument.
		/// </summary>
        public Point InertialVector
		{
			get
			{
				return _inertiaVector;
			}
		}

		/// <summary>
		/// True when the inertia vector is not empty.
		/// </summary>
        public bool HasInertia
		{
			get
			{
				// A vector of (0,0) counts as no inertia.
				return _inertiaVector != Point.Empty;
			}
		}
	}
}
