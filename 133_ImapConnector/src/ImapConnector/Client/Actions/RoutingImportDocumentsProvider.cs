using PriraTor.Connectors.Sdk.Client.Actions;

namespace ImapConnector.Client.Actions
{
    /// <summary>
    /// The routing server's import: the job import's settings and download (the connector registers both interfaces).
    /// Its prompts (subfolder, select emails) follow their settings, which are off unless the route's settings turn them on.
    /// </summary>
    internal class RoutingImportDocumentsProvider : JobImportDocumentsProvider, IRoutingImportDocuments
    {
    }
}
