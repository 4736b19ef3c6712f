namespace PriraTor.Connectors.TrimNet
{
	/// <summary>
	/// Internal, so these values are visible only inside this assembly.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Display name of the connector system
		/// Can be used for clarity/brevity or product in error messages displayed to users
		/// </summary>
		public const string DISPLAY_NAME = "AlraVia Content Manager";
	}
}
