using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	///  Provides data for the flick gesture event.
	/// </summary>
	public class FlickEventArgs : EventArgs
	{
		/// <summary>
		/// Set only by the internal constructor; the parameterless constructor leaves the enum's
		/// default value.
		/// </summary>
		private FlickDirection _direction; //Flick direction.
        /// <summary>
        /// Starts at (0,0), so an instance built without event info reports the origin as the start
        /// point.
        /// </summary>
        private Point _location = new Point(0,0);   //Location where the flick gesture started.
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FlickEventArgs"/> class.
        /// </summary>
        public FlickEventArgs()
		{
            //For internal use only.
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FlickEventArgs"/> class.
		/// </summary>
		/// <param name="eventInfo">A <see cref="TouchFlickEventInfo"/> that contains information about flick events.</param>
		internal FlickEventArgs(TouchFlickEventInfo eventInfo)
		{
            _direction = eventInfo.flickDirection;;
            // _location is a field, so setting X and Y changes the stored Point in place; the same
            // writes through a property would change only a copy of the struct.
            _location.X = eventInfo.locationX;
            _location.Y = eventInfo.locationY;
        }

        /// <summary>
        /// Gets the flick direction.
        /// </summary>
        /// <value>One of the <see cref="FlickDirection"/> values.</value>
        public FlickDirection Direction { get { return _direction; } }

        /// <summary>
        /// Gets the initial coordinates where the flick gesture began.
        /// </summary>
        /// <value>The initial flick coordinates.</value>
        public Point FlickStartLocation { get { return _location; } }
    }
}
