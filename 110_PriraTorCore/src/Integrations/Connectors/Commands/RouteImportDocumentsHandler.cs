/*
 * Imports documents through an IRoutingImportDocuments provider and reduces its outcome to a plain
 * ConnectorActionResult. The request's files to import, files to delete and import directory go
 * straight to the provider. The provider's own result and error message are passed on.
 */
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

#pragma warning disable CS9113 // Parameter is unread.
internal class RouteImportDocumentsHandler() : IConnectorActionRequestHandler<IRoutingImportDocuments, RouteImportDocumentsRequest, ConnectorActionResult>
#pragma warning restore CS9113 // Parameter is unread.
{
    public async Task<ConnectorActionResult> ExecuteAsync(
        RouteImportDocumentsRequest request,
        ActionContext<IRoutingImportDocuments> context,
        CancellationToken cancellation_token)
    {
        var import_result = await context.ActionProvider.ImportDocumentsAsync(
            context.ConnectorContext, context.ConnectionSettings, context.ActionSettings,
            request.FilesToImport, request.FilesToDelete, request.ImportDirectory,
            cancellation_token).ConfigureAwait(false);

        // A message the provider already set is kept. Only a failure with a null or empty message
        // gets the generic text built from the connector's display name.
        if (import_result.Result != ActionProviderResult.Success && string.IsNullOrEmpty(import_result.ErrorMessage))
        {
            // Failed to import documents from KFI
            var error_message = $"Failed to import documents from {context.Connector.DisplayName}";
            import_result.ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message);
        }

        // The result code is passed through as is, and a null message becomes an empty string.
        return new ConnectorActionResult
        {
            Result = import_result.Result,
            ErrorMessage = import_result.ErrorMessage ?? string.Empty
        };
    }
}
