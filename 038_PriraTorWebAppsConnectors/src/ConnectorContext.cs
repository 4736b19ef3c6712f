using Autofac;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// Per-use context for a connector: a child Autofac lifetime scope of the connector's container,
/// disposed together with this object.
/// </summary>
public sealed class ConnectorContext : IContext, IDisposable
{
    private readonly ILifetimeScope _lifetimeScope;
    private bool _isDisposed;

    public ConnectorContext(Connector connector, ILoggerFactory? loggerFactoryOverride = null)
    {
        _lifetimeScope = connector.Container.BeginLifetimeScope(builder =>
        {
            // this is a service that has lifecycle bound to the parent container (ExternallyOwned) that may be replaced by decorating
            // (i.e. web app logging)as .As<ILoggerFactory>() and has the intent of having a specific context
            // (i.e. extraction, file upload etc using service scopes) Override the parent container with new one so ILogger
            // logs context specific instance instead of parent app.

            if (loggerFactoryOverride != null)
            {
                // ExternallyOwned stops disposal of this scope from disposing the caller's
                // factory, which the caller keeps owning.
                builder.RegisterInstance(loggerFactoryOverride).As<ILoggerFactory>().ExternallyOwned();
            }
        });

        // Publishes this context through the accessor to services resolved from this scope.
        var accessor = _lifetimeScope.Resolve<ConnectorContextAccessor>();
        accessor.Context = this;

        // This is the override when one was given, otherwise the factory from the connector's
        // container.
        var loggerFactory = _lifetimeScope.Resolve<ILoggerFactory>();
        Logger = connector.CreateLogger(loggerFactory);
    }

    #region IContext implementation

    public ILogger Logger { get; }

    public T GetService<T>() => _lifetimeScope.Resolve<T>();

    #endregion

    #region IDisposable implementation

    /// <summary>
    /// There is no finalizer, so disposing is always true here. The flag makes repeated Dispose
    /// calls do nothing.
    /// </summary>
    void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _lifetimeScope.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
