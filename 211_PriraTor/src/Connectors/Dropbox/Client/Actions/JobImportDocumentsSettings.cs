/*
 * Immutable settings for a job import: browse window options, source folder, file-count limit and
 * a delete-on-import flag, all set only when the record is created.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal record JobImportDocumentsSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
        public string ImportFolder { get; init; }
        public int FileCountLimit { get; init; }
        public bool DeleteOnImport { get; init; }
    }
}
