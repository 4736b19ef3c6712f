using System.ComponentModel;
using System.Drawing.Imaging;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Save options for Pdf files
	/// </summary>
	public class SaveOptionsPdf
	{
		private bool myPdfSwapBlackAndWhite = false;
		private bool myPdfMultipage = false;
        /// <summary>
        /// This starts as PdfCompression.Default while the property's DefaultValue names
        /// PdfCompression.NoCompression, so the attribute does not describe this starting value.
        /// </summary>
        private PdfCompression myPdfCompression = PdfCompression.Default;
		EncodeModeCompression myEncodeMode = EncodeModeCompression.AutoDetect;
		FileOrganizationCompression myFileOrg = FileOrganizationCompression.Default;
		/// <summary>
		/// Used only by the lossy text region encode modes, as the property description states;
		/// zero is the starting value.
		/// </summary>
		int myLooseness = 0;
		
		
		/// <summary>
		/// Starting values here must match each property's DefaultValue attribute for the designer
		/// to treat them as defaults.
		/// </summary>
		bool myInvertedRegion = false;

		/// <summary>
		/// The JPEG settings below apply to JPEG compressed pages inside the PDF and mirror
		/// SaveOptionsJpeg, starting at the same 10 and 4:1:1 values.
		/// </summary>
		bool myProg = false;
		
		SubSampling mySubSampling = Drarivan.TwainProSdk.SubSampling.SubSampling411;
		int myChrom = 10;
		int myLum = 10;

		/// <summary>
		/// Internal constructor: only the library creates these options.
		/// </summary>
		internal SaveOptionsPdf() {}


		/// <summary>
		/// Gets or sets the compression type employed for saving a PDF file.
		/// </summary>
		[
		Description("Gets or sets the compression type employed for saving a PDF file."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(Drarivan.TwainProSdk.PdfCompression.NoCompression)
		]
		public PdfCompression Compression 
		{
			get {return myPdfCompression;}
			set {myPdfCompression = value;}
		}


		/// <summary>
		/// Gets or sets a pixel value of zero to black or white.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Description("Gets or sets a pixel value of zero to black or white."),
		DefaultValue(false)
		]
		public bool SwapBlackAndWhite 
		{
			get {return myPdfSwapBlackAndWhite;}
			set {myPdfSwapBlackAndWhite = value;}
		}

		/// <summary>
		/// Gets or sets whether the image is being saved to a multi-page file.
		/// </summary>
		[
		Browsable(false),
		Description("Specifies whether the image is being saved to a multi-page file."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false)
		]
		public bool MultiPage 
		{
			get {return myPdfMultipage;}
			set {myPdfMultipage = value;}
		}


		/// <summary>
		/// Gets or sets the encoding type to use for the pages that will be saved to a PDF.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(Drarivan.TwainProSdk.EncodeModeCompression.AutoDetect),
		Description("Specifies the encoding mode to use when creating a JBIG2 compressed file.")
		]
		public EncodeModeCompression EncodeModeCompression 
		{
			get {return myEncodeMode;}
			set {myEncodeMode = value;}
		}


		/// <summary>
		/// Gets or sets the file organization type to use for the pages that will be saved to a PDF.
		/// </summary>
		[
		DefaultValue(Drarivan.TwainProSdk.FileOrganizationCompression.Default),
		Description("Specifies the file organization when saving a JBIG2 compressed file."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public FileOrganizationCompression FileOrganizationCompression 
		{
			get {return myFileOrg;}
			set {myFileOrg = value;}
		}

		/// <summary>
		/// Gets or sets how loose to be when matching symbols and compressing text using either of the lossy text region encode modes.
		/// </summary>
		[
		Browsable(false),
		Description("Specifies how loose to be when matching symbols and compressing text using either of the lossy text region encode modes."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(0)
		]
		public int LoosenessCompression 
		{
			get {return myLooseness;}
			set {myLooseness = value;}
		}


		/// <summary>
		/// Gets or sets whether the bits should be inverted prior to symbol analysis.
		/// </summary>
		[
		Description("Specifies whether the bits should be inverted prior to symbol analysis."),
		DefaultValue(false),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool InvertedRegion 
		{
			get {return myInvertedRegion;}
			set {myInvertedRegion = value;}
		}


		/// <summary>
		/// Gets or sets the subsampling type for saving JPEG files.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(SubSampling.SubSampling411),
		Description("Specifies the subsampling type for saving JPEG compressed PDF files."),
		Browsable(false)
		]
		public SubSampling SubSampling
		{
			get {return mySubSampling;} 
			set {mySubSampling = value;}
		}


		/// <summary>
		/// Gets or sets the chrominance quality setting for saving JPEG compressed PDF files.
		/// </summary>
		[
		Description("Specifies the chrominance quality setting for saving PDF files."),
		DefaultValue(10),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int Chrominance {get{return myChrom;} set{myChrom = value;}}

		/// <summary>
		/// Gets or sets the luminance quality setting for saving JPEG compressed PDF files.
		/// </summary>
		[
		Description("Specifies the luminance quality setting for saving PDF files."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(10)
		]
		public int Luminance {get{return myLum;} set{myLum = value;}}


		/// <summary>
		/// Gets or sets whether JPEG compressed PDF files are to be saved as standard files or progressive files.
		/// </summary>
		[
		Browsable(false),
		Description("Specifies whether JPEG compressed PDF files are to be saved as standard files or progressive files."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false)
		]
		public bool Progressive{ get {return myProg;} set {myProg = value;}}

	}
}
