/*
 * Holds the import action's values as read by LoadSettings; ImportFolder is null when no folder is
 * set.
 */
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    internal class RoutingImportDocumentsSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public ItemMoniker ImportFolder { get; init; }
        public int FileCountLimit { get; init; }
        public bool DeleteOnDownload { get; init; }
    }
}
