/*
 * Carries the two format strings, the starting folder and the window settings that a browse
 * handler hands to the browse window.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Leap.Client.Actions;

internal record BrowseFilesystemSettings
{
    public string DisplayValueFormat { get; init; }

    public string HiddenValueFormat { get; init; }

    public string RootFolder { get; init; }

    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}
