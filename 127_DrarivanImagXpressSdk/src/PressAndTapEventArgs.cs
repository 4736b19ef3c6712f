using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
    /// <summary>
    /// Information about a 'Press and Tap' Gesture.
    /// </summary>
	public class PressAndTapEventArgs : EventArgs
	{
		/// <summary>
		/// Stays (0,0) when the empty constructor is used.
		/// </summary>
		private Point _pressedFingerLocation = new Point(0,0);

        /// <summary>
        /// Empty constructor.
        /// </summary>
		public PressAndTapEventArgs()
		{
		}

		/// <summary>
		/// Takes the finger position from the native press-and-tap info.
		/// </summary>
		internal PressAndTapEventArgs(TouchPressAndTapEventInfo eventInfo)
		{
			_pressedFingerLocation.X = eventInfo.fingerX;
			_pressedFingerLocation.Y = eventInfo.fingerY;
		}

		/// <summary>
		/// Getter for the location of the pressed finger argument.
		/// </summary>
        public Point PressedFingerLocation
		{
			get
			{
				return _pressedFingerLocation;
			}
		}
	}
}
