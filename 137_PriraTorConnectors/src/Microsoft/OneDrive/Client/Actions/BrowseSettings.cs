/*
 * Holds the browse-window settings and an optional start folder. RootFolder is null when the
 * setting is unset.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal record BrowseSettings
{
	public IBrowseWindowSettings BrowseWindowSettings { get; init; }

	public string? RootFolder { get; init; }
}
