using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// The properties of a resulting JPEG.
	/// </summary>
	public class SaveOptionsJpeg
	{
		/// <summary>
		/// A struct copied out through Data, so the encoder sees the values as they were when Data
		/// was read.
		/// </summary>
		internal SaveOptionsJpegData _data;
		/// <summary>
		/// The default constructor for the save options jepg class
		/// </summary>
		public SaveOptionsJpeg()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.cosited = false;
			// Chrominance and luminance both start at 10; their setters accept any int without a
			// range check.
			_data.chrominance = 10;
			_data.luminance = 10;
			_data.subSampling = SubSampling.SubSampling411;
			_data.progressive = false;
			_data.grayscale = false;
			_data.colorSpace = ColorSpace.Rgb;
            // Optimized Huffman codes are the only option turned on by default.
            _data.useOptimizedHuffmanCodes = true;
		}


		internal SaveOptionsJpegData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Boolean which defines if the chrominance distances are relative to the center of the pixels.
		/// </summary>
		public bool Cosited
		{
			get
			{
				return _data.cosited;
			}
			set
			{
				_data.cosited = value;
			}
		}
		/// <summary>
		/// The Chrominance defines the degree of compression developed for the color part of the image. The higher the value, the more data is lost.
		/// </summary>
		public int Chrominance
		{
			get
			{
				return _data.chrominance;
			}
			set
			{
				_data.chrominance = value;
			}
		}
		/// <summary>
		/// The CMYK or RGB ColorSpace of a resultant JPEG image
		/// </summary>
		[Obsolete("This property is deprecated, please use UseCmyk to specify CMYK.")]
		public ColorSpace ColorSpace
		{
			get
			{
				return _data.colorSpace;
			}
			// This setter stores any ColorSpace, while UseCmyk can only store Cmyk or Rgb.
			set
			{
				_data.colorSpace = value;
			}
		}

		/// <summary>
		/// If true, the color space of the resulting JPEG image will be CMYK, otherwise it will be RGB.
		/// </summary>
		public bool UseCmyk
		{
			get
			{
				// Any color space other than Cmyk reads back as false, so a value set through
				// ColorSpace can report false here.
				return _data.colorSpace == ColorSpace.Cmyk;
			}
			set
			{
				if (value)
				{
					// Turning this off always writes Rgb, discarding any other value set through
					// ColorSpace.
					_data.colorSpace = ColorSpace.Cmyk;
				}
				else
				{
					_data.colorSpace = ColorSpace.Rgb;
				}
			}
		}

		/// <summary>
		/// Defines the degree of compression developed for the luminance part of the image. The higher the value, the more data is lost.
		/// </summary>
		public int Luminance
		{
			get
			{
				return _data.luminance;
			}
			set
			{
				_data.luminance = value;
			}
		}
		/// <summary>
		/// The amount the two colors are combined together in your JPEG image (higher the number the more combined the colors are, the lower the size of the saved JPEG).
		/// </summary>
		public SubSampling SubSampling
		{
			get
			{
				return _data.subSampling;
			}
			set
			{
				_data.subSampling = value;
			}
		}
		/// <summary>
		/// The boolean command which defines wether an image will develop in stages, or all at once.
		/// </summary>
		public bool Progressive
		{
			get
			{
				return _data.progressive;
			}
			set
			{
				_data.progressive = value;
			}
		}

		/// <summary>
		/// The boolean command which denotes wether RGB color levles will be retained in the JPEG save, or if it will be converted to storing lightness values of each pixel.
		/// </summary>
		public bool Grayscale
		{
			get
			{
				return _data.grayscale;
			}
			set
			{
				_data.grayscale = value;
			}
		}

		/// <summary>
		/// The boolean command which determines if optimal Huffman Coding will be used to optimize the size of the final image.  This does result in a slighty more time-consuming saving operation, however, the space savings can be significant.
		/// </summary>
		public bool UseOptimizedHuffmanCodes
		{
			get
			{
				return _data.useOptimizedHuffmanCodes;
			}
			set
			{
				_data.useOptimizedHuffmanCodes = value;
			}
		}
	}
}
