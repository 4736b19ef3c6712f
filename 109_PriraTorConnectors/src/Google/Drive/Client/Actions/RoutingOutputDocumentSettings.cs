/*
 * Holds the output action's values as read by LoadSettings; OutputFolder falls back to a root
 * moniker when unset.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal record RoutingOutputDocumentSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public ItemMoniker OutputFolder { get; init; }
    }
}
