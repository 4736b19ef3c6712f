using System.ComponentModel;
using System.Drawing.Imaging;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Save options for Tiff files
	/// </summary>
	public class SaveOptionsTiff
	{
        /// <summary>
        /// Left at the enum's zero value; the property claims DefaultValue
        /// TiffCompression.NoCompression, so the two agree only if that member is zero.
        /// </summary>
        private TiffCompression myTiffCompression;
        private bool myMultipage;

		/// <summary>
		/// JPEG values are used only when Compression selects a JPEG type, with the same defaults
		/// as SaveOptionsJpeg.
		/// </summary>
		private SubSampling jpegSubSampling = SubSampling.SubSampling411;
		private int jpegChrominance = 10;
		private int jpegLuminance = 10;

		/// <summary>
		/// The offset is meaningful only while fast multi-page writes are enabled.
		/// </summary>
		private bool myUseIFDOffset = false;
		int myIFDOffset;


		internal SaveOptionsTiff() {}


		/// <summary>
		/// Gets or sets the compression type employed for saving a TIFF file.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Description("Gets or sets the compression type employed for saving a TIFF file."),
		DefaultValue(Drarivan.TwainProSdk.TiffCompression.NoCompression)
		]
		public TiffCompression Compression 
		{
			get {return myTiffCompression;}
			set {myTiffCompression = value;}
		}

		/// <summary>
		/// Gets or sets whether the image is being saved to a multi-page file.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Specifies whether the image is being saved to a multi-page file."),
		DefaultValue(false)
		]
		public bool MultiPage 
		{
			get {return myMultipage;}
			set {myMultipage = value;}
		}


		/// <summary>
		/// Gets or sets whether Fast Multi-page TIFF is enabled.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false),
		Description("Enables or disables fast multi-page TIFF writes.")
		]
		public bool UseIFDOffset 
		{
			get{return myUseIFDOffset;}
			set {myUseIFDOffset = value;

				// Any set of UseIFDOffset, including setting it to its current value, discards the
				// stored offset, so the offset must be set after the flag.
				myIFDOffset = 0;
			}
		}


		/// <summary>
		/// Gets or sets the location after which a new tiff will be appended when fast saving of multi-page tiff files is invoked.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(0),
		Description("Location to append the next tiff page when fast saving of multi-page tiff files is invoked."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int IFDOffset 
		{
			// Not checked against UseIFDOffset; a value set while the flag is false stays until
			// the flag is set again.
			get{return myIFDOffset;}
			set{myIFDOffset = value;}
		}


		/// <summary>
		/// Gets or sets the subsampling type for saving JPEG files.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Description("Specifies the subsampling type for saving JPEG files."),
		DefaultValue(SubSampling.SubSampling411)
		]
		public SubSampling JpegSubSampling
		{
			get {return jpegSubSampling;} 
			set {jpegSubSampling = value;}
		}


		/// <summary>
		/// Gets or sets the chrominance quality setting when using a JPEG compression type.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Specifies the chrominance quality setting when using a JPEG compression type."),
		DefaultValue(10),
		Browsable(false)
		]
		public int JpegChrominance {get{return jpegChrominance;} set{jpegChrominance = value;}}

		/// <summary>
		/// Gets or sets the luminance quality setting when using a JPEG compression type.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Specifies the luminance quality setting when using a JPEG compression type."),
		Browsable(false),
		DefaultValue(10)
		]
		public int JpegLuminance {get{return jpegLuminance;} set{jpegLuminance = value;}}

	}
}
