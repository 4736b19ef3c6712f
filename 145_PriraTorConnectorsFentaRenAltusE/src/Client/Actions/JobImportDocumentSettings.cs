/*
 * Holds the loaded settings for a single-document import: the browse window options and the import
 * folder, which is null when unset.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal record JobImportDocumentSettings {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }

        public string ImportFolder { get; init; }
    }
}
