/*
 * Runs a connector's job output-document action for a host request. Inside the base ExecuteRequest
 * callback, connection settings and output settings are each built from their definitions and
 * given the request's values. OutputDocument then receives both, along with the request's document
 * path. Its action result, the user error messages and the document references are mapped into the
 * reply.
 */
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using Microsoft.Extensions.Logging;
using IJobOutputDocument = PriraTor.Connectors.Sdk.Client.Actions.IJobOutputDocument;

namespace PriraTor.ConnectorHost;

internal sealed class JobOutputDocumentService : ActionProviderService<IJobOutputDocument>, IJobOutputDocumentService
{
    public JobOutputDocumentService(ConnectorInvoker connector_invoker, ILogger logger) : base(connector_invoker, logger)
    {
    }

    public Result<JobOutputDocumentResult> OutputDocument(JobOutputDocumentRequest request)
    {
        return ExecuteRequest(request,
                              (action_provider, operation_context, connector_context) =>
                              {
                                  var connection_settings = new ConnectorSettings(_logger);

                                  operation_context.ConnectionSettings(connector_context, connection_settings);

                                  _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

                                  // Output settings come from the action provider's definitions
                                  // rather than the connection's, and only the request's
                                  // OutputSettings are applied to them; a null list counts as
                                  // empty.
                                  var output_settings = new ConnectorSettings(_logger);

                                  action_provider.SettingDefinitions(connector_context, output_settings);

                                  _settingMapper.ApplyValues(request.OutputSettings ?? [], output_settings);

                                  // Collects the references the action adds; they are mapped into
                                  // the reply after it returns.
                                  var documents = new DocumentReferences();

                                  var action_result = action_provider.OutputDocument(connector_context, connection_settings,
                                                                                     output_settings, request.DocumentPath,
                                                                                     documents, NullDocumentInfo.Instance);

                                  // User error messages are read after the action has run, so any
                                  // it recorded are included.
                                  return new JobOutputDocumentResult
                                  {
                                      ActionResult = ActionResultMapper.Map(action_result),
                                      UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                                      DocumentReferences = DocumentReferenceMapper.Map(documents)
                                  };
                              });
    }
}
