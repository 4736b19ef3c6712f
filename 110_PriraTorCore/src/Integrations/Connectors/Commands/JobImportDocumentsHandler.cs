/*
 * Has a connector import several documents for a job asynchronously and reduces the provider's
 * result to the shared ConnectorActionResult shape.
 */
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class JobImportDocumentsHandler
        : IConnectorActionRequestHandler<
            IJobImportDocuments, JobImportDocumentsRequest, ConnectorActionResult>
    {
        public async Task<ConnectorActionResult> ExecuteAsync(
            JobImportDocumentsRequest request,
            ActionContext<IJobImportDocuments> context,
            System.Threading.CancellationToken cancellation_token)
        {
            // ConfigureAwait(false) lets the rest of the method continue without returning to the
            // captured context.
            var result = await context.ActionProvider.ImportDocumentsAsync(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                request.FilesToImport,
                request.FilesToDelete,
                request.ImportDirectory,
                cancellation_token
            ).ConfigureAwait(false);

            // A failure keeps the provider's own message when it has one. Only a null or empty
            // message is replaced by a generic one that names the connector, written into the
            // provider's result object.
            if (result.Result != ActionProviderResult.Success && string.IsNullOrEmpty(result.ErrorMessage))
            {
                var error_message = $"Failed to import documents from {context.Connector.DisplayName}";
                result.ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message, true);
            }

            // The message is coalesced to an empty string, so a success with no message yields
            // empty rather than null.
            return new ConnectorActionResult
            {
                Result = result.Result,
                ErrorMessage = result.ErrorMessage ?? string.Empty
            };
        }
    }

    internal record JobImportDocumentsRequest : ConnectorActionRequest
    {
        public required string ImportDirectory { get; init; }
        public required System.Collections.Generic.IReadOnlyList<string> FilesToImport { get; init; }
        public required System.Collections.Generic.IReadOnlyList<string> FilesToDelete { get; init; }
    }
}
