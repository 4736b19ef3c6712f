using System.Windows.Forms;

namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox
{
	/// <summary>
	/// The available icons for a custom message box.
	/// </summary>
	internal enum CustomMessageBoxIcons
	{
		/// <summary>
		/// -1 lies outside the MessageBoxIcon values. The others reuse MessageBoxIcon numbers to
		/// match the SDK enum.
		/// </summary>
		Default = -1,
		Critical = (int)MessageBoxIcon.Error,
		Question = (int)MessageBoxIcon.Question,
		Exclamation = (int)MessageBoxIcon.Warning,
		Information = (int)MessageBoxIcon.Information,
	}
}
