/*
 * Immutable settings for an import-documents action: browse window options, source folder, file
 * count limit and delete-after-import flag.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal record JobImportDocumentsSettings
{
    public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
    public string? ImportFolder { get; init; }
    public int FileCountLimit { get; init; }
    public bool DeleteOnImport { get; init; } = false;
}
