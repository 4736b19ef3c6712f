namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// System-independent expression of the three common window-stated:
	/// normal, minimised, or maximised
	/// </summary>
	public enum WindowState
	{
		/// <summary>
		/// Restored to its normal size
		/// </summary>
		Normal,

		/// <summary>
		/// Minimise to system taskbar
		/// </summary>
		Minimized,

		/// <summary>
		/// Maximissed to fill physical screen
		/// </summary>
		Maximized
		}
}
