/*
 * Reacts to the batch-completed notification by calling SetBatchComplete on the injected route
 * timeout monitor, then returns an already completed task.
 */
using MediatR;

namespace PriraTor.Core.Routing;

internal class BatchCompletedHandler(IRouteTimeoutMonitor timeout_monitor) : INotificationHandler<BatchCompletedNotification>
{
    private readonly IRouteTimeoutMonitor _timeoutMonitor = timeout_monitor;

    public Task Handle(BatchCompletedNotification completed_notification, CancellationToken cancellation_token)
    {
        _timeoutMonitor.SetBatchComplete();
        return Task.CompletedTask;
    }
}
