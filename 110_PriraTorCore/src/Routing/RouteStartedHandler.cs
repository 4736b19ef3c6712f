/*
 * Handles the MediatR `RouteStartedNotification` by passing the route name to the timeout monitor.
 * It finishes synchronously with a completed task.
 */
using MediatR;

namespace PriraTor.Core.Routing;

internal class RouteStartedHandler : INotificationHandler<RouteStartedNotification>
{
    private readonly IRouteTimeoutMonitor _timeoutMonitor;

    public RouteStartedHandler(IRouteTimeoutMonitor timeout_monitor)
    {
        _timeoutMonitor = timeout_monitor;
    }

    public Task Handle(RouteStartedNotification started_notification, CancellationToken cancellationToken)
    {
        _timeoutMonitor.SetRouteStart(started_notification.RouteName);
        return Task.CompletedTask;
    }
}
