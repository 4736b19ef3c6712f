/*
 * Holds the shared logger, app context, connectors manager and integration events. It builds a
 * ConnectorActionExecutor around each request handler it is given, so callers supply only the
 * handler and its type arguments.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public class ConnectorActionExecutorFactory
{
    private readonly ILogger _logger;
    private readonly AppContext _appContext;
    private readonly IConnectorsManager _connectorsManager;
    private readonly IIntegrationEvents _integrationEvents;

    public ConnectorActionExecutorFactory(ILogger logger, AppContext app_context, IConnectorsManager connectors_manager,
        IIntegrationEvents integration_events)
    {
        _logger = logger;
        _appContext = app_context;
        _connectorsManager = connectors_manager;
        _integrationEvents = integration_events;
    }


    /// <summary>
    /// Returns a new executor on every call, so executors never share the per-call fields they fill
    /// in.
    /// </summary>
    public ConnectorActionExecutor<TActionProvider, TRequest, TResponse> Create<TActionProvider, TRequest, TResponse>(IConnectorActionRequestHandler<TActionProvider, TRequest, TResponse> request_handler)
        where TActionProvider : class, IActionProvider
        where TRequest : IConnectorActionRequest
        where TResponse : ConnectorActionResult, new()
    {
        return new ConnectorActionExecutor<TActionProvider, TRequest, TResponse>(_logger, _appContext,_connectorsManager, request_handler, _integrationEvents);
    }
}
