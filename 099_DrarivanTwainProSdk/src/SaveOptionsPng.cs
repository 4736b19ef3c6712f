using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Xml.Serialization;


namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Save options for Png files
	/// </summary>
	public class SaveOptionsPng
	{
		/// <summary>
		/// Left at the bool default of false, which matches DefaultValue(false) on Interlaced.
		/// </summary>
		bool interlaced;
		bool swapRedAndBlue = false;
		/// <summary>
		/// These flags decide whether the matching colour below is used; each colour is kept even
		/// while its flag is false.
		/// </summary>
		bool useTransparencyColor = false;
		bool useBackgroundColor = false;

		/// <summary>
		/// Color.Black must stay in step with DefaultValue(typeof(Color), "Black"), which the
		/// designer converts from the name.
		/// </summary>
		Color transparencyColor = Color.Black;
		Color backgroundColor = Color.Black;

		/// <summary>
		/// Keep in step with DefaultValue(Filter.Optimal) on the Filter property.
		/// </summary>
		Filter filter = Filter.Optimal;


		/// <summary>
		/// Internal constructor: only the library creates these options.
		/// </summary>
		internal SaveOptionsPng() {}

		/// <summary>
		/// Gets or sets the filter used for PNG compression.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Description("Specifies the filter used for PNG compression."),
		DefaultValue(Drarivan.TwainProSdk.Filter.Optimal)
		]
		public Filter Filter 
		{
			get {return filter;}
			set {filter = value;}
		}


		/// <summary>
		/// Gets or sets whether the image is saved interlaced or not.
		/// </summary>
		[
		Description("Specifies if the image is saved as interlaced or not."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false)
		]
		public bool Interlaced 
		{
			get {return interlaced;}
			set {interlaced = value;}
		}


		/// <summary>
		/// Gets or sets whether the Red and Blue pixels are swapped.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Specifies if the image's Red and Blue pixels are swapped."),
		Browsable(false),
		DefaultValue(false)
		]
		public bool SwapRedAndBlue 
		{
			get {return swapRedAndBlue;}
			set {swapRedAndBlue = value;}
		}

		/// <summary>
		/// Gets or sets whether the image should be saved with a transparency color or not.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false),
		Description("Specifies if the image is saved with a transparency color or not.")
		]
		public bool UseTransparencyColor 
		{
			get {return useTransparencyColor;}
			set {useTransparencyColor = value;}
		}


		/// <summary>
		/// Gets or sets whether the image should be saved with a background color.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false),
		Description("Specifies if the image is saved with a background color.")
		]
		public bool UseBackgroundColor 
		{
			get {return useBackgroundColor;}
			set {useBackgroundColor = value;}
		}


		/// <summary>
		/// Gets or sets the transparency color for the image.
		/// </summary>
		[
		DefaultValue(typeof(Color),"Black"),
		Browsable(false),
		Description("Specifies the transparency color for the image."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color TransparencyColor 
		{
			get {return transparencyColor;}
			set {transparencyColor = value;}
		}

		/// <summary>
		/// Gets or sets the background color for the image.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(typeof(Color),"Black"),
		Description("Specifies the backgroundColor color for the image.")
		]
		public Color BackgroundColor 
		{
			get {return backgroundColor;}
			set {backgroundColor = value;}
		}
	}
}
