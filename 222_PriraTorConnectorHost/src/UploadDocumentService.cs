/*
 * Serves the host's upload requests by running them against a connector's IAsyncUploadDocument
 * action through the base class's ExecuteRequest and ExecuteRequestAsync. Each handler builds two
 * settings objects in the same order: the connector first fills its connection or upload settings,
 * then the request's values are applied over them. Request data is mapped into SDK types and the
 * action is called. Its result, any changed values and, for most handlers, the user error messages
 * are then mapped back into the result type.
 */
using Grpc.Core;

using PriraTor.ConnectorHost.Callbacks;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost;

internal sealed class UploadDocumentService : ActionProviderService<IAsyncUploadDocument>, IUploadDocumentService
{
    public UploadDocumentService(ConnectorInvoker connector_invoker, ILogger logger)
       : base(connector_invoker, logger)
    {
        ;
    }

    /// <summary>
    /// The lambda receives the action provider, the operation context and the per-request connector
    /// context from ExecuteRequest.
    /// </summary>
    public Result<BrowseStaticFieldValueResult> BrowseStaticFieldValue(BrowseStaticFieldValueRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            // The connector fills the settings first and the request's values are applied
            // afterwards, on top of them. A null ConnectionSettings list applies nothing.
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? Enumerable.Empty<ConnectorSettingValue>(), connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            // Action settings follow the same order: SettingDefinitions first, then the request's
            // UploadSettings, with null treated as empty.
            _settingMapper.ApplyValues(request.UploadSettings ?? Enumerable.Empty<ConnectorSettingValue>(), action_settings);

            var field_set = Client.Mappers.FieldSetMapper.Map(request.CurrentFieldSet);
            // Starts as the current value. The connector may replace it through the ref parameter,
            // and whatever it holds afterwards is returned as NewValue.
            string new_value = request.CurrentValue;

            var action_result = action_provider.BrowseStaticFieldValue(connector_context, connection_settings, action_settings, field_set, request.FieldName, ref new_value);

            // ConsumeUserErrorMessages is read after the action, so messages logged during it are
            // returned; it gives null when there were none.
            return new BrowseStaticFieldValueResult()
            {
                ActionResult = ActionResultMapper.Map(action_result),
                NewValue = new_value,
                UserErrorMessages = connector_context.ConsumeUserErrorMessages()
            };
        });
    }

    public Result<GetBuiltInUploadFieldsResult> GetBuiltinUploadFields(GetBuiltInUploadFieldsRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? Enumerable.Empty<ConnectorSettingValue>(), connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            _settingMapper.ApplyValues(request.UploadSettings ?? Enumerable.Empty<ConnectorSettingValue>(), action_settings);

            // An empty root definition named Root, with no arbitrary field names, no field types
            // and no required values. The connector adds its built-in fields to it, and the filled
            // definition is mapped back into the result.
            var field_set_definition = new Client.Upload.FieldSetDefinition("Root", false)
            {
                AllowArbitraryFieldNameEntry = false,
                AvailableFieldTypes = Array.Empty<string>(),
                ValueRequired = Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.None,
                ValueRequiredDefault = Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes.None
            };

            var action_result = action_provider.GetBuiltinUploadFields(connector_context, connection_settings, action_settings, field_set_definition);

            return new GetBuiltInUploadFieldsResult()
            {
                ActionResult = ActionResultMapper.Map(action_result),
                FieldSetDefinition = Shared.ConnectorHostServices.Mappers.FieldSetDefinitionMapper.Map(field_set_definition)
            };
        });
    }

    /// <summary>
    /// Async form of the same pattern: the lambda awaits the connector, and the result of
    /// ExecuteRequestAsync is awaited before returning.
    /// </summary>
    public async Task<Result<GetCustomUploadFieldsResult>> GetCustomUploadFieldsAsync(GetCustomUploadFieldsRequest request, CancellationToken cancellation_token)
    {
        return await ExecuteRequestAsync(request, async (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? Enumerable.Empty<ConnectorSettingValue>(), connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            _settingMapper.ApplyValues(request.UploadSettings ?? Enumerable.Empty<ConnectorSettingValue>(), action_settings);

            var field_set = Client.Mappers.FieldSetMapper.Map(request.CurrentFieldSet);
            // Custom fields are mapped against the templates of the current field set's
            // definition. The same objects, possibly changed by the connector, are mapped back
            // into the result.
            var custom_fields = Client.Mappers.CustomFieldsMapper.Map(request.CustomFields, field_set.Definition.Templates);

            // The cancellation token is passed straight to the connector.
            var action_result = await action_provider.GetCustomUploadFieldsAsync(connector_context, connection_settings, action_settings, field_set, custom_fields, cancellation_token);

            return new GetCustomUploadFieldsResult()
            {
                ActionResult = ActionResultMapper.Map(action_result),
                UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                CustomFields = Shared.ConnectorHostServices.Mappers.CustomFieldsMapper.Map(custom_fields)
            };
        });
    }

    public async Task<Result<UploadDocumentResult>> UploadDocumentAsync(UploadDocumentRequest request, CancellationToken cancellation_token)
    {
        return await ExecuteRequestAsync(request, async (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? Enumerable.Empty<ConnectorSettingValue>(), connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            _settingMapper.ApplyValues(request.UploadSettings ?? Enumerable.Empty<ConnectorSettingValue>(), action_settings);

            var field_set = Client.Mappers.FieldSetMapper.Map(request.FieldSet);
            // Starts empty; any references the connector adds are mapped into the result.
            var document_references = new ConnectorHost.Client.DocumentReferences();

            // The request supplies no document info, so NullDocumentInfo.Instance fills that
            // argument.
            var action_result = await action_provider.UploadDocumentAsync(connector_context, connection_settings, action_settings, field_set, request.DocumentPath, request.IndexFilePath, document_references, NullDocumentInfo.Instance, cancellation_token);

            return new UploadDocumentResult()
            {
                ActionResult = ActionResultMapper.Map(action_result),
                DocumentReferences = DocumentReferenceMapper.Map(document_references),
                UserErrorMessages = connector_context.ConsumeUserErrorMessages()
            };
        });
    }
}
