/*
 * Runs a connector's job import-document action for a host request. The base ExecuteRequest
 * supplies the action provider together with the operation and connector contexts. The callback
 * builds connection settings and import settings from their definitions and applies the request's
 * values over each. It then calls ImportDocument and maps the action result, document path and
 * collected document references into the reply.
 */
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost;

internal sealed class JobImportDocumentService : ActionProviderService<Connectors.Sdk.Client.Actions.IJobImportDocument>, IJobImportDocumentService
{
    public JobImportDocumentService(ConnectorInvoker connector_invoker, ILogger logger) : base(connector_invoker, logger)
    {
    }

    public Result<JobImportDocumentResult> ImportDocument(JobImportDocumentRequest request)
    {
        return ExecuteRequest(request,
                              (action_provider, operation_context, connector_context) =>
                              {
                                  var connection_settings = new ConnectorSettings(_logger);

                                  operation_context.ConnectionSettings(connector_context, connection_settings);

                                  _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

                                  // Import settings come from the action's own definitions, kept
                                  // apart from the connection settings, and take the request's
                                  // ImportSettings; a null list counts as empty.
                                  var import_settings = new ConnectorSettings(_logger);

                                  action_provider.SettingDefinitions(connector_context, import_settings);

                                  _settingMapper.ApplyValues(request.ImportSettings ?? [], import_settings);

                                  // A null FilesToImport becomes an empty list, and
                                  // reference_files is taken from the same request field.
                                  var files_to_import = request.FilesToImport ?? [];

                                  var reference_files = request.FilesToImport ?? [];

                                  var documents = new DocumentReferences();

                                  var action_result = action_provider.ImportDocument(connector_context, connection_settings,
                                                                                     import_settings, files_to_import, reference_files,
                                                                                     request.TargetFolder, out var document_url, documents);

                                  // User error messages are read from the connector context after
                                  // the action has run, so they include any recorded during the
                                  // import.
                                  return new JobImportDocumentResult
                                  {
                                      ActionResult = ActionResultMapper.Map(action_result),
                                      UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                                      DocumentPath = document_url,
                                      DocumentReferences = DocumentReferenceMapper.Map(documents)
                                  };
                              });
    }
}
