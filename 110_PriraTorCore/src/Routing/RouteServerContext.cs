using System;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;

namespace PriraTor.Core.Routing;

/// <summary>
/// A class that contains references to objects maintained by the <see cref="RouteServer"/> to assist with the execution work.
/// </summary>
public class RouteServerContext : IRouteServerContext, IDisposable
{
    private bool _isDisposed;

    /// <summary>
    /// Statistics and metrics kept about the server state.
    /// </summary>
    public RouteServerMetrics Metrics { get; }

    /// <summary>
    /// Objects to support requesting a cancellation of the route server.
    /// </summary>
    public System.Threading.CancellationTokenSource CancelTokenSource { get; }

    /// <summary>
    /// Cancelled for a fatal abort, which RouteServer reports as AbortReason.FatalError instead of
    /// a normal stop.
    /// </summary>
    public System.Threading.CancellationTokenSource AbortFatalTokenSource { get; }
    

    public RouteServerContext(RouteServerMetrics metrics)
    {
        Metrics = metrics;
        // Both sources are created per context, so a new run never inherits a cancelled token.
        CancelTokenSource = new System.Threading.CancellationTokenSource();
        AbortFatalTokenSource = new System.Threading.CancellationTokenSource();
    }


    // Dispose() calls Dispose(true)
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // Protected implementation of Dispose pattern.
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            // Tokens taken from these sources must not be used once the context is disposed.
            if (disposing)
            {
                // Dispose managed resources.
                CancelTokenSource.Dispose();
                AbortFatalTokenSource.Dispose();
            }

            _isDisposed = true;
        }
    }
}
