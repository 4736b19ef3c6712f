namespace Drarivan.TwainProSdk 
{
    /// <summary>
	/// Container for the extended image info of the image.
	/// </summary>
	public class ExtendedImageInfoContainer 
	{	
		/// <summary>
		/// The collection of information values.
		/// </summary>
		internal readonly ExtendedImageInfoContainerValueCollection valueCollection;
		
		/// <summary>
		///The field for the extended image info value.
		/// </summary>
		internal int myExtendedImageInfo;
		
		/// <summary>
		/// Initializes a new instance of the 'ExtendedImageInfoContainer' class.
		/// </summary>
		/// <param name="extendedImageInfo">The extended image info identification.</param>
		internal ExtendedImageInfoContainer(int extendedImageInfo) 
		{
			// Each container starts with an empty value collection that is filled later.
			this.valueCollection = new ExtendedImageInfoContainerValueCollection();
			// The identification is fixed at construction and only exposed read-only.
			this.myExtendedImageInfo = extendedImageInfo;
		} // end of ExtendedImageInfoContainer

        
            /// <summary>
		/// Gets the container for the extended image info values.
		/// </summary>
            [System.ComponentModel.Browsable(false)]
		public ExtendedImageInfoContainerValueCollection Values 
		{
			get
			{ 			
				// Returns the live collection, so callers may add or remove values in place.
				return valueCollection;
            }
		} // end of Values

        
           
		/// <summary>
		/// Gets the extended image info identification.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
            [System.ComponentModel.Description("The extended image info identification.")] 
		public int ExtendedImageInfo 
		{
			get
			{ 
				return myExtendedImageInfo;
			}
		} // end of ExtendedImageInfo
            
            
        
	} // end of ExtendedImageInfoContainer
}
