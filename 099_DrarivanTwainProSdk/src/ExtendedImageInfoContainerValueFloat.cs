namespace Drarivan.TwainProSdk
{
    /// <summary>
	/// Represents a float value of an image information item.
	/// </summary>   
	public class ExtendedImageInfoContainerValueFloat : ExtendedImageInfoContainerValue {
		/// <summary>
		/// The field for the default value of the item.
		/// </summary>
		private float myValue = -1f;



		/// <summary>
		/// Initializes a new instance of the 'ExtendedImageInfoContainerValueFloat' class.
		/// </summary>
		internal ExtendedImageInfoContainerValueFloat() {
		}//End of ExtendedImageInfoContainerValueFloat



		/// <summary>
		/// Gets the float value of the item.
		/// </summary>   
		[System.ComponentModel.Description("A float value of extended image info.")]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)] 
		public float Value {
			get { 
				return myValue;
			}
		}
		
		/// <summary>
		/// Sets the float value of the item.
		/// </summary> 
		/// <param name="theValue">The float item value.</param>
		internal void SetValue(float theValue) {
			// Internal, so only this assembly can fill in the value; the public side is read-only.
			myValue = theValue;
		}//End of SetValue
	}//End of  ExtendedImageInfoContainerValueFloat
}
