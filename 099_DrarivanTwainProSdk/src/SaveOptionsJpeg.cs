using System.ComponentModel;
using System.Drawing.Imaging;
using System.Xml.Serialization;


namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Save options for Jpeg files
	/// </summary>
	public class SaveOptionsJpeg
	{

		/// <summary>
		/// Field initialisers match the DefaultValue attributes below, so the designer sees these
		/// values as unchanged.
		/// </summary>
		private bool myProg = false;

		/// <summary>
		/// Keep in step with DefaultValue(SubSampling.SubSampling411) on the SubSampling property.
		/// </summary>
		SubSampling mySubSampling = Drarivan.TwainProSdk.SubSampling.SubSampling411;
		int myChrom = 10;
		int myLum = 10;


		/// <summary>
		/// Internal constructor: callers obtain this object from the library and cannot create
		/// their own.
		/// </summary>
		internal SaveOptionsJpeg() {}
		
		/// <summary>
		/// Gets or sets the subsampling type for saving JPEG files.
		/// </summary>
		[
		Description("Specifies the subsampling type for saving JPEG files."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(SubSampling.SubSampling411)
		]
		public SubSampling SubSampling{ get {return mySubSampling;} set {mySubSampling = value;}}


		/// <summary>
		/// Gets or sets the chrominance quality setting for saving JPEG files.
		/// </summary>
		[
		Description("Specifies the chrominance quality setting for saving JPEG files."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(10)
		]
			public int Chrominance {get{return myChrom;} set{myChrom = value;}}

		/// <summary>
		/// Gets or sets the luminance quality setting for saving JPEG files.
		/// </summary>
		[
		Description("Specifies the luminance quality setting for saving JPEG files."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(10)
		]
		public int Luminance {get{return myLum;} set{myLum = value;}}


		/// <summary>
		/// Gets or sets whether JPEG files are to be saved as standard files or progressive files.
		/// </summary>
		[
		Description("Specifies whether JPEG files are to be saved as standard files or progressive files."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(false)
		]
		public bool Progressive{ get {return myProg;} set {myProg = value;}}

	}
}
