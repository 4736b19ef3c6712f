/*
 * Hands the item id from the MediatR command to the notifications bulkhead's Created call, logs a
 * debug message, then completes immediately.
 */
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Notifications;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers;

public class IssueNewItemAddedNotificationCommandHandler : IRequestHandler<IssueNewItemAddedNotificationCommand>
{
    private readonly INotificationsBulkhead _notificationDispatcher;
    private readonly ILogger _logger = Log.ForContext<IssueNewItemAddedNotificationCommandHandler>();

    public IssueNewItemAddedNotificationCommandHandler(INotificationsBulkhead notificationDispatcher)
    {
        _notificationDispatcher = notificationDispatcher;
    }

    public Task Handle(IssueNewItemAddedNotificationCommand request, CancellationToken cancellationToken)
    {
        // Nothing returned by Created is awaited, so the handler finishes without waiting for any
        // dispatch to happen.
        _notificationDispatcher.Created(request.ItemId);
        _logger.Debug("Requested dispatching of notification for item added to queue");
        return Unit.Task;
    }
}
