using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// A wrapper around resulting Png image properties.
	/// </summary>
	public class SaveOptionsPng
	{
		/// <summary>
		/// The color is stored twice: as a Color for the getter and as an OLE value in the struct
		/// for the encoder. The setter updates both.
		/// </summary>
		internal SaveOptionsPngData _data;
		/// <summary>
		/// An internal variable used to store the transparent color
		/// </summary>
		internal Color _transparencyColor;
		/// <summary>
		/// A default constructor
		/// </summary>
		public SaveOptionsPng()
		{
			InitializeData();
		}

		private void InitializeData()
		{
			_data.interlaced = false;
			_data.transparencyMatch = TransparencyMatch.None;
			_transparencyColor = Color.Turquoise;
			// The OLE form has to be derived from the same color so the two copies agree from the
			// start.
			_data.transparencyColor = ColorTranslator.ToOle(_transparencyColor);
			_data.filter = PngFilter.Optimal;
		}

		
		internal SaveOptionsPngData Data
		{
			get
			{
				return _data;
			}
		}
		/// <summary>
		/// Defines if the image will render in stages based on quality (as opposed to all at once).
		/// </summary>
		public bool Interlaced
		{
			get
			{
				return _data.interlaced;
			}
			set
			{
				_data.interlaced = value;
			}
		}
		/// <summary>
		/// Defines the match between the saved image and viewers.
		/// </summary>
		public TransparencyMatch TransparencyMatch
		{
			get
			{
				return _data.transparencyMatch;
			}
			set
			{
				_data.transparencyMatch = value;
			}
		}
		/// <summary>
		/// The color that will be used to render the transparent part of the image.
		/// </summary>
		public Color TransparencyColor
		{
			get
			{
				return _transparencyColor;
			}
			set
			{
				_transparencyColor = value;
				// The struct copy has to change too, or Data would keep the old color.
				_data.transparencyColor = ColorTranslator.ToOle(_transparencyColor);
			}
		}
		/// <summary>
		/// The filter mask that will be applied to the image.
		/// </summary>
		public PngFilter Filter
		{
			get
			{
				return _data.filter;
			}
			set
			{
				// Only underlying values 0 to 5 pass; a cast integer outside that range throws
				// before anything is stored.
				if (((int)value < 0) || ((int)value > 5))
				{
					throw new ArgumentOutOfRangeException("Filter", "Value must be a valid PngFilter enumeration value.");
				}
				_data.filter = value;
			}
		}
	}
}
