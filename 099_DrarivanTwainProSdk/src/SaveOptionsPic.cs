using System.ComponentModel;
using System.Drawing.Imaging;
using System.Xml.Serialization;


namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// Save options for Pic files
	/// </summary>
	public class SaveOptionsPic
	{

		/// <summary>
		/// Starts as an empty string to match DefaultValue(""); the setter does no check, so null
		/// can be stored.
		/// </summary>
		string myPICPassword = "";
		bool myProg = false;
		
		
		/// <summary>
		/// Same JPEG-style defaults as SaveOptionsJpeg: 4:1:1 subsampling and 10 for both quality
		/// values.
		/// </summary>
		SubSampling mySubSampling = Drarivan.TwainProSdk.SubSampling.SubSampling411;
		int myChrom = 10;
		int myLum = 10;
		


		/// <summary>
		/// Internal constructor: only the library creates these options.
		/// </summary>
		internal SaveOptionsPic() {}




		/// <summary>
		/// Gets or sets the password for an Encrypted Pegasus Imaging Corporation (ePIC) file format.
		/// </summary>
		[
		Description("Gets or sets the password for an Encrypted Pegasus Imaging Corporation (ePIC) file format."),
		DefaultValue(""),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string Password{ get {return myPICPassword;} set {myPICPassword = value;}}

		/// <summary>
		/// Gets or sets the subsampling type for saving Pic files.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(SubSampling.SubSampling411),
		Description("Specifies the subsampling type for saving ePIC files."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public SubSampling SubSampling{ get {return mySubSampling;} set {mySubSampling = value;}}


		/// <summary>
		/// Gets or sets the chrominance quality setting for saving Pic files.
		/// </summary>
		[
		Description("Specifies the chrominance quality setting for saving ePIC files."),
		DefaultValue(10),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int Chrominance {get{return myChrom;} set{myChrom = value;}}


		/// <summary>
		/// Gets or sets the luminance quality setting for saving Pic files.
		/// </summary>
		[
		Description("Specifies the luminance quality setting for saving ePIC files."),
		DefaultValue(10),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int Luminance {get{return myLum;} set{myLum = value;}}


		/// <summary>
		/// Gets or sets whether a Pic files are to be saved as standard files or progressive files.
		/// </summary>
		[
		Description("Specifies whether ePIC files are to be saved as standard files or progressive files."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		DefaultValue(false)
		]
		public bool Progressive{ get {return myProg;} set {myProg = value;}}

	}
}
