namespace Drarivan.TwainProSdk {
	/// <summary>
	/// Represents the value of the image information item. 
	/// </summary>
	public class ExtendedImageInfoContainerValue 
	{	
		/// <summary>
		/// Initializes a new instance of the 'ExtendedImageInfoContainerValue' class.
		/// </summary>
		internal ExtendedImageInfoContainerValue() 
		{
		}
	}
}
