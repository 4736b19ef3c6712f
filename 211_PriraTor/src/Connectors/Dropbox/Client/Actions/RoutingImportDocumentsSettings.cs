/*
 * Immutable routing import settings, filled once by RoutingImportDocuments.LoadSettings: browse
 * window options, source folder (null when empty), file limit and the delete-after-download flag.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal record RoutingImportDocumentsSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public string ImportFolder { get; init; }
        public int FileCountLimit { get; init; }
        public bool DeleteOnDownload { get; init; }
    }
}
