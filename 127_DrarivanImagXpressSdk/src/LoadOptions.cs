/*
 * Holds and checks the settings for loading raw pixel data and TIFF images, each kept in an
 * internal data record that the internal Data property returns. The raw options check each value
 * as it is set. Validate later checks the values against each other, such as bits per pixel
 * against the color format and stride against width. The color format Validate uses is recorded
 * only by the PixelFormat setter, so PixelFormat must be set before Validate is called. Every
 * failed check goes to ErrorHandler.HandleError with ErrorInvalidPropertyValue. The TIFF options
 * check only that the IFD offset is not negative.
 */
using System;
using System.Security.Permissions;
using System.Resources;
using System.Globalization;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Options used when loading raw pixel data.
	/// </summary>
	public class LoadOptionsRaw
	{
		/// <summary>
		/// The nine color-format flags. Masking a pixel format with this keeps only its color part,
		/// which must then equal exactly one of these members.
		/// </summary>
		private const ImageXPixelFormat ValidColorFormats = ImageXPixelFormat.Gray | ImageXPixelFormat.HighGray | 
			ImageXPixelFormat.Alpha | ImageXPixelFormat.Rgb | 
			ImageXPixelFormat.Rgb555 | ImageXPixelFormat.Rgb565 | 
			ImageXPixelFormat.Argb | ImageXPixelFormat.ColorMapped | 
			ImageXPixelFormat.Cmyk;

		/// <summary>
		/// Union of every defined pixel-format flag, used as a numeric upper bound: a format whose
		/// integer value is zero, negative or above this union is reported as out of range.
		/// </summary>
		private const ImageXPixelFormat AllPixelFormatValues = ImageXPixelFormat.Dib | ImageXPixelFormat.Raw | 
			ImageXPixelFormat.BigEndian | ImageXPixelFormat.TopDown | 
			ImageXPixelFormat.Signed | ImageXPixelFormat.Gray | 
			ImageXPixelFormat.HighGray | ImageXPixelFormat.Alpha | 
			ImageXPixelFormat.Rgb | ImageXPixelFormat.Rgb555 | 
			ImageXPixelFormat.Rgb565 | ImageXPixelFormat.Argb | 
			ImageXPixelFormat.ColorMapped | ImageXPixelFormat.Cmyk | 
			ImageXPixelFormat.Compressed | ImageXPixelFormat.NonInterleaved | 
			ImageXPixelFormat.NoDibPad;

		/// <summary>
		/// Color part of the last pixel format given to the PixelFormat setter; Validate switches
		/// on it. It keeps its default until PixelFormat is set, so a Validate call made before
		/// that checks against the default.
		/// </summary>
		private ImageXPixelFormat _colorFormat;

		/// <summary>
		/// Raw loading values that the public properties read and write; the Data property returns
		/// this record.
		/// </summary>
		internal LoadOptionsRawData _data;

		/// <summary>
		/// Constructor for LoadOptionsRaw. Initializes the member variables
		/// </summary>
		public LoadOptionsRaw()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			// Every field starts at zero. The Width, Height, Stride, BitsPerPixel, BytesPerPixel
			// and PixelFormat setters all reject zero, so an object left at these defaults fails
			// Validate until those values are set.
			_data.width = 0;
			_data.height = 0;
			_data.stride = 0;
			_data.bitsPerPixel = 0;
			_data.bytesPerPixel = 0;
			_data.highBitIndex = 0;
			_data.pixelFormat = (ImageXPixelFormat)0;
		}

		/// <summary>
		/// Returns the state of the LoadOptionsRaw which can then be set in the VB util loaderRAW struct
		/// </summary>
		internal LoadOptionsRawData Data
		{
			get
			{
				return _data;
			}
		}

		/// <summary>
		/// Getter or setter for Width attribute
		/// </summary>
        public int Width
		{
			get
			{
				return _data.width;
			}
			set
			{
				// Zero and negative widths are reported, and the stored width is left unchanged in
				// that case.
				if(value > 0)
				{
					_data.width = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "Width: {0}, must be greater than 0.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}	
			}
		}

		/// <summary>
		/// Getter or setter for Height attribute
		/// </summary>
        public int Height
		{
			get
			{
				return _data.height;
			}
			set
			{
				if(value > 0)
				{
					_data.height = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "Height: {0}, must be greater than 0.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for Stride attribute
		/// </summary>
        public int Stride
		{
			get
			{
				return _data.stride;
			}
			set
			{
				// Only positivity is checked here. Whether the stride is wide enough for Width and
				// BitsPerPixel is checked later, in Validate.
				if(value > 0)
				{
					_data.stride = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "Stride: {0}, must be greater than 0.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for BitsPerPixel attribute
		/// </summary>
        public int BitsPerPixel
		{
			get
			{
				return _data.bitsPerPixel;
			}
			set
			{
				// The six listed depths are stored directly, and the default branch also accepts 8
				// through 16, so 12 is stored while 2 or 20 is reported. This setter does not look
				// at PixelFormat; the HighGray-only depths are matched against the color format in
				// Validate.
				switch(value)
				{
					case 1:
					case 4:
					case 8:
					case 16:
					case 24:
					case 32:
						_data.bitsPerPixel = value;
						break;
					default:
						if((value >= 8) && (value <= 16))
						{
							_data.bitsPerPixel = value;
						}
						else
						{
							string errorString = string.Format(CultureInfo.CurrentUICulture, "BitsPerPixel: {0}, can be 1,4,8,16,24,32 or from 8-16 when PixelFormat is HighGray.", value);
							ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
							ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Getter or setter for BytesPerPixel attribute
		/// </summary>
        public int BytesPerPixel
		{
			get
			{
				return _data.bytesPerPixel;
			}
			set
			{
				// Accepts 1 through 4. Validate checks only this range and never compares the
				// value with BitsPerPixel.
				if((value >= 1) && (value <= 4))
				{
					_data.bytesPerPixel = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "BytesPerPixel: {0}, range is 1 to 4.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for HighBitIndex attribute
		/// </summary>
        public int HighBitIndex
		{
			get
			{
				return _data.highBitIndex;
			}
			set
			{
				// Accepts 0 through 15, so the zero default is valid. Validate does not check this
				// value.
				if((value >= 0) && (value <= 15))
				{
					_data.highBitIndex = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "HighBitIndex: {0}, range is 0 to 15", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for PixelFormat attribute
		/// </summary>
        public ImageXPixelFormat PixelFormat
		{
			get
			{
				return _data.pixelFormat;
			}
			set
			{
				if(((int)value <= 0) || ((int)value > (int)AllPixelFormatValues))
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0} value is out of the range of possible values.", value);
					ArgumentException e = new ArgumentException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}

				// The Dib and Raw flags exclude each other, so a value carrying both is reported.
				if(((value & ImageXPixelFormat.Dib) == ImageXPixelFormat.Dib) &&
					((value & ImageXPixelFormat.Raw) == ImageXPixelFormat.Raw))
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0} can not be both of value Dib and Raw at the same time.", value);
					ArgumentException e = new ArgumentException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}

				// Strips the non-color flags such as Dib, Raw, BigEndian or TopDown. The remaining
				// color part is used by the single-format check below and later by Validate.
				_colorFormat = value & ValidColorFormats;

				// The masked color part must equal one of the nine members exactly; any other
				// result is reported.
				if((_colorFormat != ImageXPixelFormat.Alpha) &&
					(_colorFormat != ImageXPixelFormat.Argb) &&
					(_colorFormat != ImageXPixelFormat.Cmyk) &&
					(_colorFormat != ImageXPixelFormat.ColorMapped) &&
					(_colorFormat != ImageXPixelFormat.Gray) &&
					(_colorFormat != ImageXPixelFormat.HighGray) &&
					(_colorFormat != ImageXPixelFormat.Rgb) &&
					(_colorFormat != ImageXPixelFormat.Rgb555) &&
					(_colorFormat != ImageXPixelFormat.Rgb565))
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0} must be one of and only one of the following types: Alpha, Argb, Cmyk, ColorMapped, Gray, HighGray, Rgb, Rgb555 or Rgb565", value);
					ArgumentException e = new ArgumentException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}

				// The full value, with its non-color flags, is stored in the data record, while
				// _colorFormat keeps only the color part. Both are set only in this setter.
				_data.pixelFormat = value;
			}
		}

		/// <summary>
		/// Rechecks all values together, because each setter sees only its own value and fields
		/// never set still hold their zero defaults. The checks run in a fixed order, and each
		/// failure is passed to HandleError separately.
		/// </summary>
		internal void Validate()
		{
			// Check BitsPerPixel
			if(((_colorFormat == ImageXPixelFormat.HighGray) && ((BitsPerPixel < 8) || (BitsPerPixel > 16))) ||
				((_colorFormat != ImageXPixelFormat.HighGray) && ((BitsPerPixel != 1) &&
				(BitsPerPixel != 4) && (BitsPerPixel != 8) &&
				(BitsPerPixel != 16) && (BitsPerPixel != 24) && (BitsPerPixel != 32))))
			{
				// The general check allows 8 to 16 bits only for HighGray and the six fixed depths
				// for every other format. For example, 12 bits passes for HighGray but is reported
				// for Rgb.
				string errorString = string.Format(CultureInfo.CurrentUICulture, "BitsPerPixel: {0}, can be 1,4,8,16,24,32 or from 8-16 when PixelFormat is HighGray.", BitsPerPixel);
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Check BytesPerPixel
			if((BytesPerPixel < 1) || (BytesPerPixel > 4))
			{
				string errorString = string.Format(CultureInfo.CurrentUICulture, "BytesPerPixel: {0}, range is 1 to 4.", BytesPerPixel);
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Check Height
			if(Height <= 0)
			{
				string errorString = string.Format(CultureInfo.CurrentUICulture, "Height: {0}, must be greater than 0.", Height);
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Check Width
			if(Width <= 0)
			{
				string errorString = string.Format(CultureInfo.CurrentUICulture, "Width: {0}, must be greater than 0.", Width);
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Check Stride
			int dibStride = ((Width * BitsPerPixel) + 7) / 8;
			// The minimum bytes per row is the width in bits rounded up to whole bytes. Width 10
			// at 4 bits gives (40 + 7) / 8 = 5, and Width 3 at 24 bits gives (72 + 7) / 8 = 9.
			// Stride must be at least that, and a larger stride is accepted.
			if(Stride < dibStride)
			{
				string errorString = string.Format(CultureInfo.CurrentUICulture, "Stride: {0}, must be greater than {1}.", Stride, dibStride);
				ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Check PixelFormat
			if(((int)PixelFormat <= 0) || ((int)PixelFormat > (int)AllPixelFormatValues))
			{
				string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0} value is out of the range of possible values.", PixelFormat);
				ArgumentException e = new ArgumentException(errorString);
				ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
			}

			// Narrows BitsPerPixel per color format after the general check. Gray at 16 bits
			// passes the first check but is reported here, because Gray and ColorMapped allow only
			// 1 to 8. Alpha needs 8, Rgb needs 24, Rgb555 and Rgb565 need 16, and Argb and Cmyk
			// need 32.
			switch(_colorFormat)
			{
				case ImageXPixelFormat.Gray:
				case ImageXPixelFormat.ColorMapped:
					if((BitsPerPixel < 1) || (BitsPerPixel > 8))
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0}, BitsPerPixel must be 1 to 8.", _colorFormat.ToString());
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				case ImageXPixelFormat.HighGray:
					if((BitsPerPixel < 8) || (BitsPerPixel > 16))
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: HighGray, BitsPerPixel must be 8 to 16.");
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				case ImageXPixelFormat.Alpha:
					if(BitsPerPixel != 8)
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0}, BitsPerPixel must be 8.", _colorFormat.ToString());
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				case ImageXPixelFormat.Rgb:
					if(BitsPerPixel != 24)
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: Rgb, BitsPerPixel must be 24.");
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				case ImageXPixelFormat.Rgb555:
				case ImageXPixelFormat.Rgb565:
					if(BitsPerPixel != 16)
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0}, BitsPerPixel must be 16.", _colorFormat.ToString());
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				case ImageXPixelFormat.Argb:
				case ImageXPixelFormat.Cmyk:
					if(BitsPerPixel != 32)
					{
						string errorString = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0}, BitsPerPixel must be 32.", _colorFormat.ToString());
						ArgumentException e = new ArgumentException(errorString);
						ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
					}
					break;
				// Reached when the color part matches none of the listed members.
				default:
					string errorString1 = string.Format(CultureInfo.CurrentUICulture, "PixelFormat: {0} must be one of and only one of the following types: Alpha, Argb, Cmyk, ColorMapped, Gray, HighGray, Rgb, Rgb555 or Rgb565", _colorFormat);
					ArgumentException e1 = new ArgumentException(errorString1);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString1, e1);
					break;
			}
		}
	}

	/// <summary>
	/// Options used when loading TIFF images.
	/// </summary>
	public class LoadOptionsTiff
	{
		/// <summary>
		/// TIFF loading values that the public properties read and write; the Data property returns
		/// this record.
		/// </summary>
		internal LoadOptionsTiffData _data;
		/// <summary>
		/// Constructor for LoadOptionsTiff. Initializes the member variables
		/// </summary>
		public LoadOptionsTiff()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			// The IFD offset starts at 0, which the setter accepts. Orientation handling starts on
			// and special handling starts off.
			_data.ifdOffset = 0;
			_data.specialHandling = false;
			_data.honorOrientationTag = true;
		}

		/// <summary>
		/// Returns the state of the LoadOptionsTiff which can then be set in the VB util loaderTiff struct
		/// </summary>
		internal LoadOptionsTiffData Data
		{
			get
			{
				return _data;
			}
		}

		/// <summary>
		/// Getter or setter for IFDOffset attribute
		/// </summary>
        public int IFDOffset
		{
			get
			{
				return _data.ifdOffset;
			}
			set
			{
				// Zero is allowed here, unlike the raw sizes; only negative offsets are reported.
				if(value >= 0)
				{
					_data.ifdOffset = value;
				}
				else
				{
					string errorString = string.Format(CultureInfo.CurrentUICulture, "IFDOffset: {0}, must be greater than or equal to 0.", value);
					ArgumentOutOfRangeException e = new ArgumentOutOfRangeException(errorString);
					ErrorHandler.HandleError(this, Result.ErrorInvalidPropertyValue, errorString, e);
				}
			}
		}

		/// <summary>
		/// Getter or setter for SpecialHandling attribute
		/// </summary>
        public bool SpecialHandling
		{
			get
			{
				return _data.specialHandling;
			}
			set
			{
				_data.specialHandling = value;
			}
		}

		/// <summary>
		/// Getter or setter for HonorOrientationTag attribute
		/// </summary>
        public bool HonorOrientationTag
		{
			get
			{
				return _data.honorOrientationTag;
			}
			set
			{
				_data.honorOrientationTag = value;
			}
		}
	}
}
