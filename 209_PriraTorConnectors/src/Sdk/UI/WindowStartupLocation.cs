namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Indicates where a window opens
	/// </summary>
	public enum WindowStartupLocation
	{
		/// <summary>
		/// Defined by the Top-Left properties
		/// </summary>
		Manual,

		/// <summary>
		/// As per WPF's CenterOwner position.  A fallback is used for Forms windows, which do not support this concept.
		/// </summary>
		CenterOwner,

		/// <summary>
		/// Consistent with WPF's CenterScreen position.
		/// </summary>
		CenterScreen,

		/// <summary>
		/// Staggered relative to the parent window
		/// </summary>
		StaggeredParent
		}
}
