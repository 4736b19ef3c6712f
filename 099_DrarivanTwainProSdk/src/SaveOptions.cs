using System.ComponentModel;




namespace Drarivan.TwainProSdk {
	/// <summary>
	/// Container for the save options.
	/// </summary>
	public class SaveOptions 
    {
		/// <summary>
		/// The options for FTP.
		/// </summary>
		private FtpOptions myFtpOptions;
		
		/// <summary>
		/// The options for PDF format.
		/// </summary>
		private SaveOptionsPdf mySaveOptionsPdf;

		/// <summary>
		/// The options for PIC format.
		/// </summary>
		private SaveOptionsPic mySaveOptionsPIC;
		
		/// <summary>
		/// The options for JPEG format.
		/// </summary>
		private SaveOptionsJpeg mySaveOptionsJpeg;
		
		/// <summary>
		/// The options for TIF format.
		/// </summary>
		private SaveOptionsTiff mySaveOptionsTiff;

		/// <summary>
		/// The options for PNG format.
		/// </summary>
		private SaveOptionsPng mySaveOptionsPng;

		/// <summary>
		/// The value of the scanned image format.
		/// </summary>
		private ScannedImageFormat myFormat;
		
		/// <summary>
		/// Initializes a new instance of the 'SaveOptions' class.
		/// </summary>
		public SaveOptions() 
		{
			// Every option object is created up front, so the getters below never return null and
			// expose no setters.
			this.myFtpOptions = new FtpOptions();
			this.mySaveOptionsPdf = new SaveOptionsPdf();
			this.mySaveOptionsPIC = new SaveOptionsPic();
			this.mySaveOptionsJpeg = new SaveOptionsJpeg();
			this.mySaveOptionsTiff = new SaveOptionsTiff();
			this.mySaveOptionsPng = new SaveOptionsPng();
		} // end of SaveOptions Constructor
        
            
		/// <summary>
		/// Gets or sets the format for scanned image.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ScannedImageFormat Format 
		{
			// Until set, this is the default value of ScannedImageFormat, since the constructor
			// never assigns it.
			get
			{ 
				return myFormat;
			}
			set
			{ 
				myFormat = value;
            }
		} // end of Format
        
            
		/// <summary>
		/// Gets the options for PDF format.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public SaveOptionsPdf Pdf 
		{
			get
			{ 
				return mySaveOptionsPdf;
			}
		} // end of Pdf


		/// <summary>
		/// Gets the options for PIC format.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
		public SaveOptionsPic Pic 
		{
			get
			{ 
				return mySaveOptionsPIC;
			}
		} // end of Pic

        

		/// <summary>
		/// Gets the options for JPEG format.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public SaveOptionsJpeg Jpeg 
		{
			get
			{ 
				return mySaveOptionsJpeg;
			}
		} // end of Jpeg

        


		/// <summary>
		/// Gets the options for TIF format.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
		public SaveOptionsTiff Tiff 
		{
			get
			{ 
				return mySaveOptionsTiff;
			}
		} // end of Tiff


		/// <summary>
		/// Gets the options for PNG format.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
		public SaveOptionsPng Png 
		{
			get
			{ 
				return mySaveOptionsPng;
			}
		} // end of Png
        
            
		/// <summary>
		/// Gets the options for FTP.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
		public FtpOptions FtpOptions 
		{
			get
			{ 
				return myFtpOptions;
			}
		} // end of FtpOptions
	} // end of SaveOptions Class
}
