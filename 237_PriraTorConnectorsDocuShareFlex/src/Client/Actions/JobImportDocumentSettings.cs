/*
 * Immutable values read from the single-document import action's settings and passed to its browse
 * window and download.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;
internal record JobImportDocumentSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    public string ImportFolder { get; init; }
    public bool DeleteOnImport { get; init; }
}
