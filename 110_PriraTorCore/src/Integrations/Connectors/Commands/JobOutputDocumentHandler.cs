/*
 * Sends a finished job document to a connector together with its properties and any references
 * carried over from import, then returns the references as the connector leaves them. ExecuteCore
 * builds the SDK document info and references and calls the provider synchronously. On success, it
 * maps the references back to the core model with the connector's display name and logs them.
 * ExecuteAsync wraps the outcome in an already completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class JobOutputDocumentHandler
        : IConnectorActionRequestHandler<IJobOutputDocument, JobOutputDocumentRequest, JobOutputDocumentResult>
    {
        private readonly ILogger _logger;
        private readonly IntegrationDocumentReferencesLogger _integrationDocumentReferencesLogger;

        public JobOutputDocumentHandler(ILogger logger)
        {
            _logger = logger;
            _integrationDocumentReferencesLogger = new IntegrationDocumentReferencesLogger(logger);
        }

        public Task<JobOutputDocumentResult> ExecuteAsync(
            JobOutputDocumentRequest request,
            ActionContext<IJobOutputDocument> context,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(ExecuteCore(request, context));
        }

        private JobOutputDocumentResult ExecuteCore(
            JobOutputDocumentRequest request, ActionContext<IJobOutputDocument> context)
        {
            var sdkDocumentInfo = new DocumentInfo
            {
                DocumentProperties = request.DocumentProperties
            };

            // Import references are converted to SDK form when present, and otherwise an empty set
            // is passed, so the provider never receives null here.
            var sdkDocumentReferences = request.ImportDocumentReferences is not null
                ? DocumentReferencesMapper.Map(request.ImportDocumentReferences)
                : new DocumentReferences();

            var result = context.ActionProvider.OutputDocument(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                request.DocumentPath,
                sdkDocumentReferences,
                sdkDocumentInfo
            );

            if (result == ActionResult.Success)
            {
                // This maps the same object the provider received, so anything the provider added
                // to it during the call is included.
                var modelDocumentReferences = DocumentReferencesMapper.Map(
                    context.Connector.DisplayName, sdkDocumentReferences);
                _integrationDocumentReferencesLogger.Log(modelDocumentReferences);

                return new JobOutputDocumentResult
                {
                    Result = ActionProviderResult.Success,
                    DocumentReferences = modelDocumentReferences
                };
            }

            // On failure, DocumentReferences stays null, and the message names the connector.
            var error_message = $"Failed to output document from {context.Connector.DisplayName}";

            return new JobOutputDocumentResult
            {
                Result = result.ToActionProviderResult(),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message, true)
            };
        }
    }
}
