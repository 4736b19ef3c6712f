using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Information about a 'Press and Hold' gesture.
	/// </summary>
	public class PressAndHoldEventArgs : System.EventArgs
	{
		/// <summary>
		/// Stays (0,0) when the empty constructor is used.
		/// </summary>
		private Point _heldFingerLocation = new Point(0,0);

		/// <summary>
		/// Constructor for the class. Initializes member variables
		/// </summary>
		public PressAndHoldEventArgs()
		{
		}

		/// <summary>
		/// Takes the finger position from the native press-and-hold info.
		/// </summary>
		internal PressAndHoldEventArgs(TouchPressAndHoldEventInfo eventInfo)
		{
			_heldFingerLocation.X = eventInfo.fingerX;
			_heldFingerLocation.Y = eventInfo.fingerY;
		}

		/// <summary>
		/// Getter for the HeldFingerLocation argument.
		/// </summary>
        public Point HeldFingerLocation
		{
			get
			{
				return _heldFingerLocation;
			}
		}
	}
}
