/*
 * Handles connector-level requests from a host: listing a connector's actions, describing and
 * editing its connection settings, and testing a connection. Each request names a connector by id.
 * ExecuteRequest or ExecuteRequestAsync creates that connector, opens an operation context and a
 * dependency-injection scope, builds a connector context from the scope and the request's context,
 * then runs a callback. The settings callbacks rebuild a ConnectorSettings from the connector's
 * definitions on every call, apply the caller's values over them, let the connector's handlers
 * react, and map the settings back. Failures come back as error results instead of thrown
 * exceptions.
 */
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ClientActionInfo = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.ClientActionInfo;
using ConnectorSetting = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.ConnectorSetting;

namespace PriraTor.ConnectorHost;

internal sealed class ConnectorService : IConnectorService
{
    /// <summary>
    /// Callback shapes for ExecuteRequest and ExecuteRequestAsync: they receive the contexts built
    /// for one request and produce that request's value.
    /// </summary>
    private delegate TResult ExecuteRequestDelegate<TResult>(IOperationContext operation_context, ConnectorContext connector_context);

    private delegate Task<TResult> ExecuteRequestAsyncDelegate<TResult>(IOperationContext operation_context, ConnectorContext connector_context);

    private readonly ConnectorFactory _connectorFactory;
    private readonly ConnectorContextFactory _contextFactory;
    private readonly ILogger _logger;
    /// <summary>
    /// One instance serves every request; it converts between the contract setting lists and
    /// ConnectorSettings in both directions.
    /// </summary>
    private readonly ConnectorSettingMapper _settingMapper = new();

    public ConnectorService(ConnectorFactory connector_factory, ConnectorContextFactory context_factory, ILogger logger)
    {
        _connectorFactory = connector_factory;
        _contextFactory = context_factory;
        _logger = logger;
    }

    public Result<List<ClientActionInfo>> GetActions(GetConnectorActionsRequest request)
    {
        try
        {
            // Only the action descriptors are read, so no operation context or scope is opened;
            // unlike ExecuteRequest, a failure here is returned without being logged.
            return _connectorFactory
                .Create(request.ConnectorId)
                .ActionDescriptors
                .Select(action_descriptor => new ClientActionInfo
                {
                    Id = action_descriptor.Id,
                    DisplayName = action_descriptor.Name,
                    Description = action_descriptor.Description,
                    ActionType = (Shared.ConnectorHostServices.Contracts.ClientActionTypes)action_descriptor.ActionType
                })
                .ToList();
        }
        catch (Exception ex)
        {
            return ErrorInfo.FromException(ex);
        }
    }

    /// <summary>
    /// Runs a synchronous callback with per-request contexts. The using declarations dispose the
    /// scope first and the operation context after it, both once the callback has returned. An
    /// exception from the factory, the context setup or the callback is logged and returned as an
    /// error result.
    /// </summary>
    private Result<TResult> ExecuteRequest<TResult>(Request request, ExecuteRequestDelegate<TResult> callback)
    {
        try
        {
            var connector = _connectorFactory.Create(request.ConnectorId);

            using var operation_context = connector.GetOperationContext();
            
            using var service_scope = connector.ServiceProvider.CreateScope();
            
            var connector_context = _contextFactory.Create(service_scope.ServiceProvider, request.Context);

            return callback(operation_context, connector_context);
        }
        catch (Exception ex)
        {
            _logger.LogError("Execute request failed. Ex={ex}", ex);

            return ErrorInfo.FromException(ex);
        }
    }

    private async Task<Result<TResult>> ExecuteRequestAsync<TResult>(Request request, ExecuteRequestAsyncDelegate<TResult> callback)
    {
        try
        {
            var connector = _connectorFactory.Create(request.ConnectorId);

            using var operation_context = connector.GetOperationContext();
            
            // The scope's disposal is awaited, and the callback is awaited inside the try. This
            // keeps the scope and the operation context alive until the callback's task finishes,
            // and lets its exceptions reach the catch below.
            await using var service_scope = connector.ServiceProvider.CreateAsyncScope();
            
            var connector_context = _contextFactory.Create(service_scope.ServiceProvider, request.Context);

            var result = await callback(operation_context, connector_context);

            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError("Execute request failed. Ex={ex}", ex);

            return ErrorInfo.FromException(ex);
        }
    }

    public Result<List<ConnectorSetting>> GetConnectionSettings(GetConnectionSettingDefinitionsRequest request)
    {
        return ExecuteRequest(request, (operation_context, connector_context) =>
        {
            // A fresh settings object holding only the connector's definitions; no caller values
            // are applied before mapping.
            var settings = new ConnectorSettings(_logger);
                
            operation_context.ConnectionSettings(connector_context, settings);

            return _settingMapper.Map(settings);
        });
    }

    public Result<InitialiseConnectionSettingsForEditResult> InitialiseSettingsForEdit(InitialiseConnectionSettingsForEditRequest request)
    {
        return ExecuteRequest(request, (operation_context, connector_context) =>
        {
            var settings = new ConnectorSettings(_logger);
            
            operation_context.ConnectionSettings(connector_context, settings);

            // Caller values are applied over the definitions; a null list counts as empty and
            // leaves the definitions as built.
            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], settings);

            _ = new SettingsInitialisedEventArgs(connector_context, settings, settings);

            // The connector's initialise-for-edit handler sees the caller's values and may change
            // the settings before they are mapped back.
            settings.OnInitialisedForEdit(connector_context, settings);

            return new InitialiseConnectionSettingsForEditResult
            {
                ConnectionSettings = _settingMapper.Map(settings)
            };
        });
    }

    public Result<bool> IsConnectionTestable(IsConnectionTestableRequest request)
    {
        return ExecuteRequest(request, (operation_context, connector_context) => operation_context.ConnectionTestable);
    }

    public Result<ConnectionSettingBrowsingResult> SettingBrowsing(ConnectionSettingBrowsingRequest request)
    {
        return ExecuteRequest(request, (operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);

            operation_context.ConnectionSettings(connector_context, connection_settings);

            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

            var setting = connection_settings[request.SettingId];

            // A null current value reaches the handler as an empty string. The handler may replace
            // new_value or set cancel through its ref arguments; both are returned along with the
            // settings as the handler left them.
            var new_value = request.CurrentValue ?? string.Empty;

            var cancel = false;

            connection_settings.OnSettingBrowsing(connector_context, connection_settings, setting, ref new_value, ref cancel);

            return new ConnectionSettingBrowsingResult
            {
                Cancel = cancel,
                ConnectionSettings = _settingMapper.Map(connection_settings),
                NewValue = new_value
            };
        });
    }

    public Result<ConnectionSettingChangingResult> SettingChanging(ConnectionSettingChangingRequest request)
    {
        return ExecuteRequest(request, (operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);

            operation_context.ConnectionSettings(connector_context, connection_settings);

            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

            var setting = connection_settings[request.SettingId];

            // Missing values become empty strings: for example, an OldValue of null reaches the
            // handler as "". As in SettingBrowsing, the handler may rewrite new_value or set
            // cancel.
            var old_value = request.OldValue ?? string.Empty;

            var new_value = request.NewValue ?? string.Empty;

            var cancel = false;

            connection_settings.OnSettingChanging(connector_context, connection_settings, setting, ref new_value, old_value, ref cancel);

            return new ConnectionSettingChangingResult
            {
                Cancel = cancel,
                ConnectionSettings = _settingMapper.Map(connection_settings),
                NewValue = new_value
            };
        });
    }

    public async Task<Result<TestConnectionResult>> TestConnection(TestConnectionRequest request, CancellationToken cancellation_token)
    {
        return await ExecuteRequestAsync(request, async (operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);

            operation_context.ConnectionSettings(connector_context, connection_settings);

            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

            // The cancellation token is passed only to the connector's test; the settings steps
            // above do not take it.
            var (success, message) = await operation_context.TestConnection(connector_context, connection_settings, cancellation_token).ConfigureAwait(false);

            return new TestConnectionResult
            {
                Success = success,
                ErrorMessage = message
            };
        });
    }
}
