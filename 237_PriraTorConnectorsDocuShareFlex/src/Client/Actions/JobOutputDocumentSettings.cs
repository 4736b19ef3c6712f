/*
 * Immutable settings for the output action: browse window options and target folder.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal record JobOutputDocumentSettings
{
    public IBrowseWindowSettings? BrowseWindowSettings { get; init; }
    public string? OutputFolder { get; init; }
}
