/*
 * Runs one connector action from start to finish. It resolves the connector, loads the connection
 * settings container, opens an operation context and a connector context, creates the action
 * provider and loads connection and action settings. It then passes an ActionContext to the
 * injected request handler. Each setup step returns a success flag and a message, and the first
 * failure becomes a TResponse with Result Fail without reaching the handler. Settings managers
 * built during the call are kept in fields so the finally block can save any changes.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Settings;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Connectors.Client.Extensions;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public class ConnectorActionExecutor<TActionProvider, TRequest, TResponse>(
    ILogger                               logger,
    AppContext                            app_context,
    IConnectorsManager                    connectors_manager,
    IConnectorActionRequestHandler<TActionProvider, TRequest, TResponse> request_handler,
    IIntegrationEvents integration_events
    )
    where TActionProvider : class, IActionProvider
    where TRequest        : IConnectorActionRequest
    where TResponse       : ConnectorActionResult, new()
{
    private readonly ILogger _logger = logger;
    private readonly AppContext _appContext = app_context;
    private readonly IConnectorsManager _connectorsManager = connectors_manager;
    private readonly IConnectorActionRequestHandler<TActionProvider, TRequest, TResponse> _requestHandler = request_handler;
    private readonly IIntegrationEvents _integrationEvents = integration_events;
    /// <summary>
    /// These four fields are assigned step by step inside ExecuteAsync and read later by
    /// SaveSettings, so an instance carries state from one call.
    /// </summary>
    private IConnectorAdapter _connector;
    private IConnectorSettingsManager _connectionSettingsManager;
    private TActionProvider _actionProvider;
    private IConnectorSettingsManager _actionSettingsManager;

    public async Task<TResponse> ExecuteAsync(TRequest request, CancellationToken cancellation_token = default)
    {
        var load_result = LoadConnector(request.ConnectorId);

        if (!load_result.Success)
            return new TResponse
            {
                Result       = ActionProviderResult.Fail,
                ErrorMessage = load_result.Message ?? string.Empty
            };

        // The loader gets the profile reference together with the request's local connection id
        // and store. Its result supplies the store used for connection settings and the
        // ConnectionId for the connector context.
        var connection_loader = new ConnectionSettingsContainerLoader(_appContext, _logger);
        var connection_settings_container_result = connection_loader.Load(request.ConnectionProfileReference,
                                                                          _connector.Id,
                                                                          request.LocalConnectionId, 
                                                                          request.LocalConnectionSettingsStore,
                                                                          request.PlaceholderReplacer);

        if (!connection_settings_container_result.Success)
            return new TResponse
            {
                Result       = ActionProviderResult.Fail,
                ErrorMessage = connection_settings_container_result.ErrorMessage ?? string.Empty
            };

        // Both contexts are disposed when the method scope ends, which is after the finally block
        // below has called SaveSettings.
        using var operation_context     = _connector.GetOperationContext();
        using var connector_context     = _appContext.ConnectorServices.CreateContext(_connector, request.PlaceholderReplacer, request.UIContext, connection_settings_container_result.ConnectionId);

        // The provider must exist before LoadSettings runs, because LoadSettings asks it for its
        // setting definitions.
        load_result = LoadActionProvider(operation_context, request.ActionId);

        if (!load_result.Success)
            return new TResponse
            {
                Result       = ActionProviderResult.Fail,
                ErrorMessage = load_result.Message ?? string.Empty
            };

        // Control reaches the try block only when both settings managers have loaded, so
        // SaveSettings in the finally never sees unset managers.
        load_result = LoadSettings(operation_context, connector_context, connection_settings_container_result.ConnectionSettingsStore, request.ActionSettingsStore);
            
        if (!load_result.Success)
            return new TResponse
            {
                Result       = ActionProviderResult.Fail,
                ErrorMessage = load_result.Message ?? string.Empty
            };

        try 
        {
            var action_context = new ActionContext<TActionProvider>
            {
                Connector          = _connector,
                ConnectorContext   = connector_context,
                ConnectionSettings = _connectionSettingsManager.Settings,
                ActionProvider     = _actionProvider,
                ActionSettings     = _actionSettingsManager.Settings,
            };

            var result = await _requestHandler.ExecuteAsync(request, action_context, cancellation_token).ConfigureAwait(false);

            // An unauthorised result raises an event with the connector's id and display name, and
            // the result is still returned unchanged.
            if (result.Result == ActionProviderResult.ConnectorIsNotAuthorised)
                _integrationEvents.OnUnauthorised(_connector.Id, _connector.DisplayName);

            return result;
        }
        catch (OperationCanceledException)
        {
            // Cancellation yields Cancelled with ErrorMessage at its default empty value, and
            // nothing is logged.
            return new TResponse()
            {
                Result = ActionProviderResult.Cancelled
            };
        }
        catch (Exception ex)
        {
            // Any other exception is logged and its message is wrapped. For example, "timeout"
            // becomes "Connector action failed. Error = timeout".
            _logger.LogError("{ex}", ex);
            return new TResponse
            {
                Result       = ActionProviderResult.Fail,
                ErrorMessage = $"Connector action failed. Error = {ex.Message}"
            };
        }  
        finally
        {
            // This runs after success, failure and cancellation alike, so settings changed during
            // the action are persisted even when the handler throws.
            SaveSettings();
        }     
    }

    /// <summary>
    /// A null or empty id fails before any lookup. An id the connectors manager does not know logs
    /// a warning and fails with that id in the message.
    /// </summary>
    private (bool Success, string Message) LoadConnector(string connector_id)
    {
        if (string.IsNullOrEmpty(connector_id))
            return (false, "Connector Id is missing");

        _connector = _connectorsManager.ItemById(connector_id);

        if (_connector is not null)
            return (true, null);

        var error_message = $"Could not find connector. Id='{connector_id}'";
        _logger.LogWarning("{class}: {error}", GetType().Name, error_message);
        return (false, error_message);
    }
    private (bool Success, string Message) LoadActionProvider(IOperationContext operation_context, string action_id)
    {
        // action_id is passed by ref, so the call may replace it, and the warning below reports
        // whatever value it left. A found descriptor creates a new provider instance.
        var action_descriptor = operation_context.GetActionDescriptorByIdAllowingDefault<TActionProvider>(ref action_id, _logger);

        if (action_descriptor is not null)
        {
            _actionProvider = action_descriptor.CreateInstance<TActionProvider>();
            return (true, null);
        }

        var error_message = $"Could not find action type. Id='{action_id}'";
        _logger.LogWarning("{class}: {error}", GetType().Name, error_message);
        return (false, error_message);
    }

    /// <summary>
    /// Builds two settings managers in order, connection first and then action. Each starts from a
    /// new ConnectorSettings that is filled with definitions and then loaded from its store, and
    /// the first failed load returns its own message.
    /// </summary>
    private (bool Success, string Message) LoadSettings(IOperationContext operation_context,
        ConnectorContext connector_context, IConnectorSettingsStore connection_settings_store,
        IConnectorSettingsStore action_settings_store)
    {
        var settings = new ConnectorSettings(_logger);

        operation_context.ConnectionSettings(connector_context, settings);

        _connectionSettingsManager = new ConnectorSettingsManager(
            settings,
            connection_settings_store,
            _logger);

        if (!_connectionSettingsManager.LoadSettings())
            return (false, "Load connection settings failed");

        // A separate instance keeps the action definitions apart from the connection ones.
        settings = new ConnectorSettings(_logger);

        _actionProvider.SettingDefinitions(connector_context, settings);
            
        _actionSettingsManager = new ConnectorSettingsManager(
            settings,
            action_settings_store,
            _logger);

        if (_actionSettingsManager.LoadSettings())
            return (true, null);

        return (false, "Load action settings failed");
    }

    /// <summary>
    /// Saves each manager that reports changes, then serialises the app settings once if either
    /// did. When nothing changed, nothing is written.
    /// </summary>
    private void SaveSettings()
    {
        var save = false;

        if (_connectionSettingsManager.SettingsHaveChanged())
        {
            _logger.LogInformation("Connection settings have changed. Saving changes");
            _connectionSettingsManager.SaveSettings();
            save = true;
        }

        if (_actionSettingsManager.SettingsHaveChanged())
        {
            _logger.LogInformation("Action settings have changed. Saving changes");
            _actionSettingsManager.SaveSettings();
            save = true;
        }

        if (save)
            _appContext.SerialiseAndSaveAppSettings(_logger);
    }
}
