namespace PriraTor.Desktop.Common
{
	/// <summary>
	/// The colour of the device or profile.
	/// </summary>
	internal class ColourAndBrightness
	{
		/// <summary>
		/// Gets or sets the brightness setting of a device or profile.
		/// </summary>
		public int Brightness { get; set; }

		/// <summary>
		/// Gets or sets the red component.
		/// </summary>
		public int Red { get; set; }

		/// <summary>
		/// Gets or sets the green component.
		/// </summary>
		public int Green { get; set; }

		/// <summary>
		/// Gets or sets the blue component.
		/// </summary>
		public int Blue { get; set; }

		/// <summary>
		/// returns true if the brightness setting has been set
		/// </summary>
		public bool BrightnessIsSet => Brightness != 0;

		/// <summary>
		/// return true if the colour has been set
		/// </summary>
		public bool ColourIsSet => Red != 0 || Green != 0 || Blue != 0;

		/// <summary>
		/// A null argument gives false. Zero means "not set" in both properties above, so two unset
		/// values compare equal.
		/// </summary>
		public bool HasTheSameValueAs(ColourAndBrightness colour_and_brightness)
		{
			return
				colour_and_brightness != null
				&& Brightness == colour_and_brightness.Brightness
				&& Red == colour_and_brightness.Red
				&& Green == colour_and_brightness.Green
				&& Blue == colour_and_brightness.Blue;
		}
	}
}
