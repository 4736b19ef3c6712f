/*
 * Routes each settings request for an action to the action provider the request names, and returns
 * the outcome as a Result. Every public method passes a lambda to ExecuteRequest, which hands it
 * to the ConnectorInvoker. Inside that call the provider is resolved from the invoker's operation
 * context before the lambda runs. The lambdas build fresh ConnectorSettings, fill them with the
 * provider's definitions, lay the request's values over them, raise the settings event and map the
 * settings back. An exception from resolution, invocation or the lambda is logged and comes back
 * as an ErrorInfo result.
 */
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost;

/// <summary>
/// The part every action service shares: it finds the action provider the request's ActionId names
/// (the first of its type when none is given), serves the action's own settings, and returns every
/// failure as an ErrorInfo result.
/// </summary>
internal abstract class ActionProviderService<TActionProvider> : IActionProviderService
    where TActionProvider : class, IActionProvider
{
    /// <summary>
    /// Callback shape for synchronous requests: it receives the provider already resolved for the
    /// request, together with both contexts.
    /// </summary>
    protected delegate TResult ExecuteRequestDelegate<TResult>(TActionProvider action_provider, IOperationContext operation_context, ConnectorContext connector_context);

    /// <summary>
    /// Async twin of the delegate above, used only by ExecuteRequestAsync.
    /// </summary>
    protected delegate Task<TResult> ExecuteRequestAsyncDelegate<TResult>(TActionProvider action_provider, IOperationContext operation_context, ConnectorContext connector_context);

    private readonly ConnectorInvoker _connectorInvoker;
    protected readonly ILogger _logger;
    /// <summary>
    /// Created with the service and used by every request the service handles.
    /// </summary>
    protected readonly ConnectorSettingMapper _settingMapper = new();

    protected ActionProviderService(ConnectorInvoker connector_invoker, ILogger logger)
    {
        _connectorInvoker = connector_invoker;
        _logger = logger;
    }

    /// <summary>
    /// The action id goes in by ref, so the lookup may replace it, for example with the default's
    /// id when none was given. The error message then shows the id as it stands after the lookup.
    /// Each call creates a new provider instance.
    /// </summary>
    private TActionProvider GetActionProvider(IOperationContext operation_context, string action_id)
    {
        // A null descriptor becomes an ArgumentException, which the catch in ExecuteRequest turns
        // into an ErrorInfo result.
        var descriptor = operation_context.GetActionDescriptorByIdAllowingDefault<TActionProvider>(ref action_id, _logger)
                         ?? throw new ArgumentException($"Could not find {typeof(TActionProvider).Name} action '{action_id}'");

        return descriptor.CreateInstance<TActionProvider>();
    }

    /// <summary>
    /// The provider is resolved inside the invoker's callback, so it uses the operation context the
    /// invoker supplies, and a failed lookup lands in the same catch as a failing callback.
    /// </summary>
    protected Result<TResult> ExecuteRequest<TResult>(ActionProviderRequest request, ExecuteRequestDelegate<TResult> callback)
    {
        try
        {
            return _connectorInvoker.Execute(request, (operation_context, connector_context) =>
                callback(GetActionProvider(operation_context, request.ActionId), operation_context, connector_context));
        }
        catch (Exception ex)
        {
            // Logs the exception first, then returns it as ErrorInfo, so callers never see a throw
            // from here.
            _logger.LogError("Execute request failed. Ex={ex}", ex);

            return ErrorInfo.FromException(ex);
        }
    }

    /// <summary>
    /// Works the same way as ExecuteRequest, but the awaited call stays inside the try, so faults
    /// raised while it runs are caught as well.
    /// </summary>
    protected async Task<Result<TResult>> ExecuteRequestAsync<TResult>(ActionProviderRequest request, ExecuteRequestAsyncDelegate<TResult> callback)
    {
        try
        {
            return await _connectorInvoker.ExecuteAsync(request, (operation_context, connector_context) =>
                callback(GetActionProvider(operation_context, request.ActionId), operation_context, connector_context)).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError("Execute request failed. Ex={ex}", ex);

            return ErrorInfo.FromException(ex);
        }
    }

    /// <summary>
    /// Only the definitions are mapped here; no request values are applied.
    /// </summary>
    public Result<List<Shared.ConnectorHostServices.Contracts.ConnectorSetting>> GetSettingDefinitions(GetActionSettingDefinitionsRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var action_settings = new ConnectorSettings(_logger);

            action_provider.SettingDefinitions(connector_context, action_settings);

            return _settingMapper.Map(action_settings);
        });
    }

    public Result<InitialiseActionSettingsForEditResult> InitialiseSettingsForEdit(InitialiseActionSettingsForEditRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var action_settings = new ConnectorSettings(_logger);

            action_provider.SettingDefinitions(connector_context, action_settings);

            // A null ActionSettings counts as an empty list, so the definitions keep their
            // defaults. Values must be applied after the definitions exist, and before the event,
            // so the handler sees them.
            _settingMapper.ApplyValues(request.ActionSettings ?? [], action_settings);

            // The settings object raises the event with itself as the argument, so the handler can
            // change any setting before the mapping.
            action_settings.OnInitialisedForEdit(connector_context, action_settings);

            return new InitialiseActionSettingsForEditResult
            {
                ActionSettings = _settingMapper.Map(action_settings)
            };
        });
    }

    /// <summary>
    /// Connection settings are built the same way as action settings: definitions come from the
    /// operation context and values from the request, so the browsing handler can read the current
    /// connection.
    /// </summary>
    public Result<ActionSettingBrowsingResult> SettingBrowsing(ActionSettingBrowsingRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            _settingMapper.ApplyValues(request.ActionSettings ?? [], action_settings);

            // The setting the request's SettingId names, after the values have been applied.
            var setting = action_settings[request.SettingId];
            // A null current value becomes an empty string. The handler may replace it or set
            // cancel through the refs, and cancel starts as false.
            var new_value = request.CurrentValue ?? string.Empty;
            var cancel = false;

            action_settings.OnSettingBrowsing(connector_context, connection_settings, setting, ref new_value, ref cancel);

            // The whole settings collection is mapped back, so changes the handler made to other
            // settings reach the caller too.
            return new ActionSettingBrowsingResult
            {
                Cancel = cancel,
                ActionSettings = _settingMapper.Map(action_settings),
                NewValue = new_value
            };
        });
    }

    /// <summary>
    /// Follows the same steps as SettingBrowsing, but raises the changing event and also passes the
    /// old value.
    /// </summary>
    public Result<ActionSettingChangingResult> SettingChanging(ActionSettingChangingRequest request)
    {
        return ExecuteRequest(request, (action_provider, operation_context, connector_context) =>
        {
            var connection_settings = new ConnectorSettings(_logger);
            operation_context.ConnectionSettings(connector_context, connection_settings);
            _settingMapper.ApplyValues(request.ConnectionSettings ?? [], connection_settings);

            var action_settings = new ConnectorSettings(_logger);
            action_provider.SettingDefinitions(connector_context, action_settings);
            _settingMapper.ApplyValues(request.ActionSettings ?? [], action_settings);

            var setting = action_settings[request.SettingId];
            var new_value = request.NewValue ?? string.Empty;
            var cancel = false;

            // A null OldValue reaches the handler as an empty string, just as a null NewValue
            // does.
            action_settings.OnSettingChanging(connector_context, connection_settings, setting, ref new_value, request.OldValue ?? string.Empty, ref cancel);

            return new ActionSettingChangingResult
            {
                Cancel = cancel,
                ActionSettings = _settingMapper.Map(action_settings),
                NewValue = new_value
            };
        });
    }
}
