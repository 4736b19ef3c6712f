using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting TIFF file properties
	/// </summary>
	public class SaveOptionsTiff
	{
		/// <summary>
		/// A struct copied out through Data, so the encoder sees a snapshot of these options.
		/// </summary>
		internal SaveOptionsTiffData _data;
		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsTiff() 
		{ 
			InitializeData();
		}

		private void InitializeData()
		{
			_data.byteOrder = ByteOrder.Intel;
			// A strip count of zero is the starting value; the setter accepts any int.
			_data.rowsPerStrip = 0;

			_data.compression = Compression.Native;
			_data.colorSpace = ColorSpace.Rgb;
			_data.multiPage = false;
			_data.bUseIFDOffset = false;
			_data.dwIFDOffset = 0;
		}

		internal SaveOptionsTiffData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Defines the order in which bytes will be read, and used for the tagged image file being created. (IBM/Intel or Macintosh/Motorola)
		/// </summary>
		public ByteOrder ByteOrder
		{
			get
			{
				return _data.byteOrder;
			}
			set
			{
				_data.byteOrder = value;
			}
		}
		/// <summary>
		/// Defines the data compression algorithms that will be used when your image is saved into the TIFF file format.
		/// </summary>
		public Compression Compression
		{
			get
			{
				return _data.compression;
			}
			set
			{
				// Only the listed methods pass; anything else throws and leaves the previous
				// compression in place.
				switch (value)
				{
					case (Compression.Rle):
					case (Compression.Lzw):
					case (Compression.PackBits):
					case (Compression.Deflate):
					case (Compression.Group3Fax1d):
					case (Compression.Group3Fax2d):
					case (Compression.Group4):
					case (Compression.Jpeg):
					case (Compression.Jpeg7):
					case (Compression.Native):
						break;
					default:
						throw new ArgumentOutOfRangeException("Compression", "The supported values are Rle, Lzw, Packbits, Deflate, Group3Fax1d, Group3Fax2d, Group4, Jpeg, Jpeg7, or no compression.");
				}
				_data.compression = value;
			}
		}
		/// <summary>
		/// The set of color of a resulting TIFF (only available when using JPEG compression).
		/// </summary>
		/// <remarks>This property is deprecated, please use UseCmyk to specify CMYK.</remarks>
		[Obsolete("This property is deprecated, please use UseCmyk to specify CMYK.")]
		public ColorSpace ColorSpace
		{
			get
			{
				return _data.colorSpace;
			}
			set
			{
				_data.colorSpace = value;
			}
		}

		/// <summary>
		/// If true, the color space of the resulting image (if Jpeg compression 
		/// is used) will be CMYK, otherwise it will be RGB.
		/// </summary>
		public bool UseCmyk
		{
			get
			{
				// Any color space other than Cmyk reads back as false.
				return _data.colorSpace == ColorSpace.Cmyk;
			}
			set
			{
				if (value)
				{
					// Clearing the flag always writes Rgb, overwriting any other color space.
					_data.colorSpace = ColorSpace.Cmyk;
				}
				else
				{
					_data.colorSpace = ColorSpace.Rgb;
				}
			}
		}
		/// <summary>
		/// The boolean command to determine wether a multi-page image will be saved as multiple TIFF files, or one file with multiple pages
		/// </summary>
		public bool MultiPage
		{
			get
			{
				return _data.multiPage;
			}
			set
			{
				_data.multiPage = value;
			}
		}
		/// <summary>
		/// The boolean for whether to use a specific offset.  Setting this to true will disable MultiPage option.  Will need to specify the offset using the IFDOffset property
		/// </summary>
		public bool UseIFDOffset
		{
			get
			{
				return _data.bUseIFDOffset;
			}
			set
			{
				// Changing this flag, on or off, always resets the offset to zero, so set
				// IFDOffset after UseIFDOffset.
				_data.bUseIFDOffset = value;
				_data.dwIFDOffset = 0;
			}
		}
		/// <summary>
		/// Set the offset pointer value
		/// </summary>
		public int IFDOffset
		{
			get
			{
				return _data.dwIFDOffset;
			}
			set
			{
				// This value is kept only until UseIFDOffset is set again.
				_data.dwIFDOffset = value;
			}
		}
		/// <summary>
		/// Sets how many rows are stored in each segment of the Tiff image.  Typically one strip for each line of image data is written, but this value can be used to optimize for specific TIFF readers and writers
		/// </summary>
		public int RowsPerStrip
		{
			get
			{
				return _data.rowsPerStrip;
			}
			set
			{
				_data.rowsPerStrip = value;
			}
		}
	}
}
