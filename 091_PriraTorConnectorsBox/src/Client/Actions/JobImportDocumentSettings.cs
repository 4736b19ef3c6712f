/*
 * Immutable record of the single-document import options that LoadSettings fills: browse window
 * settings, the import folder (null when none is saved) and the delete-after-download flag.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.Client.Actions
{
    /// <summary>
    /// Action settings for importing box documents
    /// </summary>
    internal record JobImportDocumentSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings
        {
            get;
            init;
        }

        public ItemMoniker? ImportFolder
        {
            get;
            init;
        }

        public bool DeleteOnImport
        {
            get;
            init;
        }
    }
}
