using System;
using System.Drawing;
using System.ComponentModel;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting JPEG 2000 image properties
	/// </summary>
	public class SaveOptionsJp2
	{
		/// <summary>
		/// A struct copied out through Data, so later changes here do not reach a copy already
		/// passed on.
		/// </summary>
		internal SaveOptionsJp2Data _data;

		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsJp2()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.order = ProgressionOrder.Default;
			_data.type = Jp2Type.Lossy;
			_data.compressSize = 0;
			// The quality starts at zero, which lies outside both ranges in the summary; the
			// setter accepts any double.
			_data.psnr = 0;
			// A zero-by-zero tile size is the starting value; no property checks tile dimensions.
			_data.tileSize = new Size(0, 0);
			_data.grayscale = false;
			_data.favorSpeed = false;
		}

		internal SaveOptionsJp2Data Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Specifies the flow order of the image structure.
		/// </summary>
		public ProgressionOrder Order
		{
			get
			{
				return _data.order;
			}
			set
			{
				_data.order = value;
			}
		}
		/// <summary>
		/// Specifies whether this image is lossy or lossless.
		/// </summary>
		public Jp2Type Type
		{
			get
			{
				return _data.type;
			}
			set
			{
				_data.type = value;
			}
		}
		/// <summary>
		/// Specifies the compression amount for LOSSY images.
		/// </summary>
		public int CompressSize
		{
			get
			{
				return _data.compressSize;
			}
			set
			{
				// No range check here; any int goes straight to the encoder options.
				_data.compressSize = value;
			}
		}
		/// <summary>
		/// Specifies the quality (-1 for lossless and 30-110 for lossy).
		/// </summary>
		public double PeakSignalToNoiseRatio
		{
			get
			{
				return _data.psnr;
			}
			set
			{
				_data.psnr = value;
			}
		}
		/// <summary>
		/// Sets the size of the desired tile to save this image in.
		/// </summary>
		public System.Drawing.Size TileSize
		{
			get
			{
				return _data.tileSize;
			}
			set
			{
				_data.tileSize = value;
			}
		}
		/// <summary>
		/// Specifies if this image should be output as a grayscale image.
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
		/// When set to True, the save performance will be improved, but the resulting size of the encoded image may be larger.
		/// </summary>
		[DefaultValue(false)]
		public bool FavorSpeed
		{
			get
			{
				return _data.favorSpeed;
			}
			set
			{
				_data.favorSpeed = value;
			}
		}

	}
}
