using System;
using System.Security.Permissions;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Information passed when an image is printed.
	/// </summary>
	public class PrintImageEventArgs : System.EventArgs
	{
		/// <summary>
		/// Null when the empty public constructor was used.
		/// </summary>
		private Graphics _graphics;
		private Rectangle _printRectangle= new Rectangle(0,0,0,0);
		/// <summary>
		/// Defaults to pixels; the internal constructor sets the unit that PrintRectangle is
		/// measured in.
		/// </summary>
		private GraphicsUnit _graphicsUnit= GraphicsUnit.Pixel;
		private Rectangle _imageRectangle= new Rectangle(0,0,0,0);
		/// <summary>
		/// Left at the enum's zero value when the empty constructor is used.
		/// </summary>
		private PrintType _printType;

		/// <summary>
		/// Constructor for PrintImageEventArgs. Initializes the member variables
		/// </summary>
		public PrintImageEventArgs()
		{
		}

		internal PrintImageEventArgs(Graphics g, Rectangle printRectangle, GraphicsUnit graphicsUnit, Rectangle imageRectangle, PrintType printType)
		{
			_graphics = g;
			_printRectangle = printRectangle;
			_graphicsUnit = graphicsUnit;
			_imageRectangle = imageRectangle;
			_printType = printType;
		}

		/// <summary>
		///  Getter for Graphics attribute
		/// </summary>
        public Graphics Graphics
		{
			get
			{
				return _graphics;
			}
		}

		/// <summary>
		///  Getter for PrintRectangle attribute
		/// </summary>
        public Rectangle PrintRectangle
		{
			get
			{
				return _printRectangle;
			}
		}

		/// <summary>
		///  Getter for GraphicsUnit attribute
		/// </summary>
        public GraphicsUnit GraphicsUnit
		{
			get
			{
				return _graphicsUnit;
			}
		}

		/// <summary>
		///  Getter for ImageRectangle attribute
		/// </summary>
        public Rectangle ImageRectangle
		{
			get
			{
				return _imageRectangle;
			}
		}

		/// <summary>
		/// Getter for the PrintType attribute
		/// </summary>
        public PrintType PrintType
		{
			get
			{
				return _printType;
			}
		}
	}
}
