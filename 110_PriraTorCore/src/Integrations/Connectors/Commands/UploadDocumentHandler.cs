/*
 * Uploads a document through a connector's action provider. It builds the upload field set from
 * the provider's built-in field definition and the request's fields, registers the
 * KfiOutputDataQuery in the connector context, and calls UploadDocumentAsync. On success, the
 * references the provider filled in are mapped under the connector's display name, logged and
 * returned. Otherwise the action result is converted and a user error message is taken from the
 * connector context.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Integrations.Connectors.Upload;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Uploads;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal class UploadDocumentHandler : IConnectorActionRequestHandler<IAsyncUploadDocument, UploadDocumentRequest, UploadDocumentResult>
    {
        private readonly ILogger _logger;
        private readonly IntegrationDocumentReferencesLogger _integrationDocumentReferencesLogger;

        public UploadDocumentHandler(ILogger logger)
        {
            _logger = logger;
            _integrationDocumentReferencesLogger = new IntegrationDocumentReferencesLogger(logger);
        }

        public async Task<UploadDocumentResult> ExecuteAsync(
            UploadDocumentRequest request,
            ActionContext<IAsyncUploadDocument> context,
            CancellationToken cancellation_token)
        {
            // Empty root definition that the next call fills with the provider's built-in upload
            // fields; it is not a parameter set.
            var upload_field_definition = new FieldSetDefinition("Root", isParameterSet: false);
            context.ActionProvider.GetBuiltinUploadFields(context.ConnectorContext, context.ConnectionSettings, context.ActionSettings, upload_field_definition);
            // The request's upload fields are combined with that definition into the field set
            // sent to the provider.
            var upload_field_set = ConnectorsUtil.CreateFieldSetFromUploadFieldsAndDefinition(request.UploadFields, upload_field_definition, _logger);

            // Added to the connector context before UploadDocumentAsync so it is already present
            // when the provider runs.
            context.ConnectorContext.AddSingleton(request.KfiOutputDataQuery);

            var upload_document_info = DocumentInfo.Empty;

            // Filled by the provider during the upload and read only when the result is Success.
            var document_references = new DocumentReferences();
            var action_result = await context.ActionProvider.UploadDocumentAsync(context.ConnectorContext, context.ConnectionSettings, context.ActionSettings,
                upload_field_set, request.DocumentPath, request.IndexFilePath, document_references, upload_document_info, cancellation_token);

            if (action_result == ActionResult.Success)
            {
                var integration_document_references = DocumentReferencesMapper.Map(context.Connector.DisplayName, document_references);
                _integrationDocumentReferencesLogger.Log(integration_document_references);

                return new UploadDocumentResult
                {
                    Result = ActionProviderResult.Success,
                    DocumentReferences = integration_document_references,
                };
            }

            // Fallback text for GetUserErrorMessage; system errors are allowed into the returned
            // message.
            var error_message = "Upload document to " + context.Connector.DisplayName + " failed";
            
            return new UploadDocumentResult
            {
                Result = ActionResultConverter.ToActionProviderResult(action_result),
                ErrorMessage = context.ConnectorContext.GetUserErrorMessage(error_message, show_system_errors: true)
            };
        }
    }
}
