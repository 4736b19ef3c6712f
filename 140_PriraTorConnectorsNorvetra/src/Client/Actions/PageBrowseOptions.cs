using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Norvetra.Client.Actions;

/// <summary>
/// Encapsulates a set of Add Browse Page settings
/// </summary>
internal record PageBrowseOptions
{
	/// <summary>
	/// Get or Initialise the Browse Window Settings
	/// </summary>
	public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}
