using System.ComponentModel;




namespace Drarivan.TwainProSdk {
	/// <summary>
	/// Represents a string value of an image information item.
	/// </summary>  
	public class ExtendedImageInfoContainerValueString : ExtendedImageInfoContainerValue 
	{
		/// <summary>
		/// The field for the default value of the item.
		/// </summary>
		private string myValue = "";

		/// <summary>
		/// Initializes a new instance of the 'ExtendedImageInfoContainerValueString' class.
		/// </summary>
		internal ExtendedImageInfoContainerValueString () 
		{
		}// end of ExtendedImageInfoContainerValueString

        

		/// <summary>
		/// Gets the string value of the item.
		/// </summary>   
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
		[System.ComponentModel.Description("A string value of extended image info.")] 
		public string Value 
		{
			get
			{ 
				return myValue;
			}
		} // end of Value

        
          
		/// <summary>
		/// Sets the string value of the item.
		/// </summary> 
		/// <param name="theValue">The string item value.</param>
		internal void SetValue(string theValue) 
		{
			// Internal, so only this assembly can fill in the value; the public side is read-only.
			myValue = theValue;
		} // end of SetValue

	} // end of ExtendedImageInfoContainerValueString
}
