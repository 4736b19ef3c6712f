using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Information passed when an image is painted.
	/// </summary>
	public class PaintImageEventArgs : EventArgs
	{
		/// <summary>
		/// Null when the empty public constructor was used.
		/// </summary>
		private Graphics _graphics;
		/// <summary>
		/// Zero-sized rectangles and a zoom of 1 are the values seen by handlers when the empty
		/// constructor is used.
		/// </summary>
		private Rectangle _viewRectangle = new Rectangle(0,0,0,0);
		private Rectangle _logicalRectangle = new Rectangle(0,0,0,0);
		private Rectangle _updateRectangle = new Rectangle(0,0,0,0);
		private double _zoomFactor = 1.0;

		/// <summary>
		/// Constructor for PaintImageEventArgs. Initializes the member variables
		/// </summary>
		public PaintImageEventArgs()
		{
		}

		/// <summary>
		/// Built internally for each paint; the handler draws with the Graphics that is passed in.
		/// </summary>
		internal PaintImageEventArgs(Graphics g, Rectangle viewRectangle, Rectangle logicalRectangle,
			Rectangle updateRectangle, double zoomFactor)
		{
			_graphics = g;
			_viewRectangle = viewRectangle;
			_logicalRectangle = logicalRectangle;
			_updateRectangle = updateRectangle;
			_zoomFactor = zoomFactor;
		}

		/// <summary>
		/// Getter for the Graphics attribute
		/// </summary>
        public Graphics Graphics
		{
			get
			{
				return _graphics;
			}
		}

		/// <summary>
		/// Getter for the ViewRectangle attribute
		/// </summary>
        public Rectangle ViewRectangle
		{
			get
			{
				return _viewRectangle;
			}
		}

		/// <summary>
		/// Getter for the LogicalRectangle attribute
		/// </summary>
        public Rectangle LogicalRectangle
		{
			get
			{
				return _logicalRectangle;
			}
		}

		/// <summary>
		/// Getter for the UpdateRectangle attribute
		/// </summary>
        public Rectangle UpdateRectangle 
		{
			get
			{
				return _updateRectangle;
			}
		}

		/// <summary>
		/// Getter for the ZoomFactor attribute
		/// </summary>
        public double ZoomFactor
		{
			get
			{
				return _zoomFactor;
			}
		}
	}
}
