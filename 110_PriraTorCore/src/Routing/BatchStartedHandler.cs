/*
 * Reacts to the batch-started notification by passing its source document to the route timeout
 * monitor's SetBatchStartOrContinue, then returns a completed task; the route name is not read.
 */
using MediatR;

namespace PriraTor.Core.Routing;

internal class BatchStartedHandler(IRouteTimeoutMonitor timeout_monitor) : INotificationHandler<BatchStartedNotification>
{
    private readonly IRouteTimeoutMonitor _timeoutMonitor = timeout_monitor;

    public Task Handle(BatchStartedNotification started_notification, CancellationToken cancellationToken)
    {
        _timeoutMonitor.SetBatchStartOrContinue(started_notification.SourceDocument);
        return Task.CompletedTask;
    }
}
