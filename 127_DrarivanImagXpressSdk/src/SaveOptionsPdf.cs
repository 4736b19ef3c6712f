using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting pdf file properties
	/// </summary>
	[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
	public class SaveOptionsPdf
	{
		/// <summary>
		/// A struct copied out through Data, so the caller receives a snapshot of these options.
		/// </summary>
		internal SaveOptionsPdfData _data;
		/// <summary>
		/// A default constructor.
		/// </summary>
		[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
		public SaveOptionsPdf()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.swapBlackAndWhite = false;
			// Native is the starting value and is also on the list the Compression setter accepts.
			_data.compression = Compression.Native;
			_data.colorSpace = ColorSpace.Rgb;
			_data.multiPage = false;
		}

		internal SaveOptionsPdfData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		///The type of compression used in your saved PDF file
		/// </summary>
		[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
		public Compression Compression
		{
			get
			{
				return _data.compression;
			}
			set
			{
				// Only the listed methods pass; any other value throws before the field changes,
				// so the stored value is always one of them.
				switch (value)
				{
					case (Compression.Group3Fax1d):
					case (Compression.Group3Fax2d):
					case (Compression.Group4):
					case (Compression.Jpeg):
					case (Compression.Jbig2):
					case (Compression.Jpeg2000):
					case (Compression.Native):
						break;
					default:
						throw new ArgumentOutOfRangeException("Compression", "The supported values are Group3Fax1d, Group3Fax2d, Group4, Jpeg, Jbig2, Jpeg2000, or no compression.");
				}
				_data.compression = value;
			}
		}
		/// <summary>
		/// The CMYK or RGB ColorSpace of a resultant PDF image (only when using JPEG compression)
		/// </summary>
		/// <remarks>This property is deprecated, please use UseJpegCmyk to specify CMYK.</remarks>
		[Obsolete("This property is deprecated, please use UseJpegCmyk to specify CMYK.\n " +
			"PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
		public ColorSpace ColorSpace
		{
			get
			{
				return _data.colorSpace;
			}
			// This setter stores any ColorSpace, while UseJpegCmyk only ever stores Cmyk or Rgb.
			set
			{
				_data.colorSpace = value;
			}
		}

		/// <summary>
		/// If true, the color space of the resulting JPEG image (if Jpeg 
		/// compression is used) will be CMYK, otherwise it will be RGB.
		/// </summary>
		[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
		public bool UseJpegCmyk
		{
			get
			{
				// Any value other than Cmyk reads back as false, including values set through
				// ColorSpace.
				return _data.colorSpace == ColorSpace.Cmyk;
			}
			set
			{
				if (value)
				{
					_data.colorSpace = ColorSpace.Cmyk;
				}
				else
				{
					// Clearing the flag writes Rgb and discards any other color space set earlier.
					_data.colorSpace = ColorSpace.Rgb;
				}
			}
		}

		/// <summary>
		/// The boolean value defining if your PDF will inverse the RGB values in the saved file
		/// </summary>
		[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
		public bool SwapBlackAndWhite
		{
			get
			{
				return _data.swapBlackAndWhite;
			}
			set
			{
				_data.swapBlackAndWhite = value;
			}
		}
		/// <summary>
		/// The boolean value defining if your PDF will save to HIPGB, and thus include all pages of a multi-page file format
		/// </summary>
		[Obsolete("PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.")]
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
	}
}
