using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.ConnectorHost;

/// <summary>
/// Runs a callback against the connector a request names: the connector comes from the factory, an
/// operation context holds it loaded, and a service scope and connector context live for the one call.
/// </summary>
internal sealed class ConnectorInvoker
{
    private readonly ConnectorFactory _connectorFactory;
    private readonly ConnectorContextFactory _contextFactory;

    public ConnectorInvoker(ConnectorFactory connector_factory, ConnectorContextFactory context_factory)
    {
        _connectorFactory = connector_factory;
        _contextFactory = context_factory;
    }

    public TResult Execute<TResult>(IRequest request, Func<IOperationContext, ConnectorContext, TResult> callback)
    {
        var connector = _connectorFactory.Create(request.ConnectorId);

        using var operation_context = connector.GetOperationContext();

        using var service_scope = connector.ServiceProvider.CreateScope();

        var connector_context = _contextFactory.Create(service_scope.ServiceProvider, request.Context);

        return callback(operation_context, connector_context);
    }

    public async Task<TResult> ExecuteAsync<TResult>(IRequest request, Func<IOperationContext, ConnectorContext, Task<TResult>> callback)
    {
        var connector = _connectorFactory.Create(request.ConnectorId);

        using var operation_context = connector.GetOperationContext();

        await using var service_scope = connector.ServiceProvider.CreateAsyncScope();

        var connector_context = _contextFactory.Create(service_scope.ServiceProvider, request.Context);

        return await callback(operation_context, connector_context).ConfigureAwait(false);
    }
}
