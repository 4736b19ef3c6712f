/*
 * Supplies shared route metrics and two separate cancellation token sources to routing code.
 */
using PriraTor.Routing.Metrics;

namespace PriraTor.Routing;

public interface IRouteServerContext
{
    RouteServerMetrics Metrics { get; }
    CancellationTokenSource CancelTokenSource { get; }
    CancellationTokenSource AbortFatalTokenSource { get; }
}
