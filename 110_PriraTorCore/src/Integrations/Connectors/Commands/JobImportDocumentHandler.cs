/*
 * Has a connector import one document for a job into a local directory and reports the resulting
 * path with references to the source. ExecuteCore gives the provider the files to import and
 * delete, the import directory and an empty DocumentReferences for it to fill. On success, the
 * file's attributes are cleared, and the references are mapped to the core model with the
 * connector's display name, logged and returned. The provider call is synchronous, so ExecuteAsync
 * returns an already completed task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class JobImportDocumentHandler
        : IConnectorActionRequestHandler<IJobImportDocument, JobImportDocumentRequest, JobImportDocumentResult>
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Built from the same logger passed to the constructor, and used only after a successful
        /// import.
        /// </summary>
        private readonly IntegrationDocumentReferencesLogger _integrationDocumentReferencesLogger;

        public JobImportDocumentHandler(ILogger logger)
        {
            _logger = logger;
            _integrationDocumentReferencesLogger = new IntegrationDocumentReferencesLogger(logger);
        }

        public Task<JobImportDocumentResult> ExecuteAsync(
            JobImportDocumentRequest request,
            ActionContext<IJobImportDocument> context,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(ExecuteCore(request, context));
        }

        private JobImportDocumentResult ExecuteCore(
            JobImportDocumentRequest request, ActionContext<IJobImportDocument> context)
        {
            // Starts empty and is handed to the provider, and it is read only after the call
            // succeeds.
            var documentReferences = new DocumentReferences();

            var result = context.ActionProvider.ImportDocument(
                context.ConnectorContext,
                context.ConnectionSettings,
                context.ActionSettings,
                request.FilesToImport,
                request.FilesToDelete,
                request.ImportDirectory,
                out var imported_document_path,
                documentReferences
            );

            if (result == ActionResult.Success)
            {
                // Runs only on success, when the provider has set imported_document_path through
                // the out parameter.
                FileUtil.ClearAttributes(imported_document_path, _logger);

                // Mapping happens after the call, so the model includes whatever the provider put
                // into documentReferences, and the connector's display name is passed along with
                // it.
                var modelDocumentReferences = DocumentReferencesMapper.Map(
                    context.Connector.DisplayName, documentReferences);
                _integrationDocumentReferencesLogger.Log(modelDocumentReferences);

                return new JobImportDocumentResult
                {
                    Result = ActionProviderResult.Success,
                    ImportedDocumentPath = imported_document_path,
                    DocumentReferences = modelDocumentReferences
                };
            }

            // On failure, ImportedDocumentPath and DocumentReferences stay null, and only Result
            // and ErrorMessage are set.
            var error_message = $"Failed to import document from {context.Connector.DisplayName}";

            return new JobImportDocumentResult
            {
                Result = result.ToActionProviderResult(),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message, true)
            };
        }
    }

    /// <summary>
    /// Both file lists and the directory are required and are passed to the provider unchanged.
    /// </summary>
    internal record JobImportDocumentRequest : ConnectorActionRequest
    {
        public required string ImportDirectory { get; init; }
        public required IReadOnlyList<string> FilesToImport { get; init; }
        public required IReadOnlyList<string> FilesToDelete { get; init; }
    }

    public class JobImportDocumentResult : ConnectorActionResult
    {
        /// <summary>
        /// The local path of the imported document.
        /// </summary>
        public string ImportedDocumentPath { get; init; }

        /// <summary>
        /// This is set only when the import succeeds, and it is null otherwise.
        /// </summary>
        public IIntegrationDocumentReferences DocumentReferences { get; init; }
    }
}
