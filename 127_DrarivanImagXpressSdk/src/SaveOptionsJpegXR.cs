using System;
using System.Globalization;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting JPEG XR image properties.
	/// </summary>
	public class SaveOptionsJpegXR
	{
		/// <summary>
		/// A struct copied out through Data, so each read of Data yields a separate copy.
		/// </summary>
		internal SaveOptionsJpegXRData _data;
		/// <summary>
		/// A default constructor.
		/// </summary>
		public SaveOptionsJpegXR()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.quantization = 1;
			_data.frequencyOrdering = 0;
			// The subsampling is kept as an int so the struct stays a plain number; the property
			// casts it to and from JpegXRSubSampling.
			_data.chromaSubSampling = 4;
		}


		internal SaveOptionsJpegXRData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Accepts a value between 1 and 255. A value of 1 indicates lossless compression; values between 2 and 255 (inclusive) indicate increasing levels of lossy compression, with 255 being the most lossy.
		/// </summary>
		public int Quantization
		{
			get
			{
				return _data.quantization;
			}
			set
			{
				if (value < 1 || value > 255)
				{
					string message = string.Format(
						CultureInfo.CurrentUICulture,
						"Invalid quantization: {0}, range is 1 to 255",
						value);

					ArgumentException ax = new ArgumentException(message);

					// The value is still stored below unless HandleError throws, so the range
					// check depends on how errors are handled.
					ErrorHandler.HandleError(this, Result.ErrorInvalidOption, message, ax);
				}

				_data.quantization = value;
			}
		}
		/// <summary>
		/// Controls the chroma subsampling for JPEG-XR compression (i.e. the same concept as JPEG 4:4:4 or 4:2:2 or 4:2:0)
		/// </summary>
		public JpegXRSubSampling ChromaSubSampling
		{
			get
			{
				return (JpegXRSubSampling)_data.chromaSubSampling;
			}
			set
			{
				_data.chromaSubSampling = (int)value;
			}
		}
		/// <summary>
		/// turns on/off low-pass filtering - has effect when Quantization == 1
		/// AKA "Postfiltering" 
		/// </summary>
		public bool FrequencyOrdering
		{
			get
			{
				// Any non-zero stored value reads back as true; the setter only ever writes 0 or
				// 1.
				return _data.frequencyOrdering != 0;
			}
			set
			{
				_data.frequencyOrdering = value ? 1 : 0;
			}
		}

	}
}
