/*
 * Immutable record holding only the browse window settings used by a document upload.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;
internal record DocumentUploadSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}
