/*
 * Forwards a new-item-added request to the notification bulkhead's Created call for the item id,
 * then logs a debug line.
 */
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Notifications;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class IssueNewItemAddedNotificationCommandHandler : IRequestHandler<IssueNewItemAddedNotificationCommand>
{
    private readonly INotificationsBulkhead _notificationDispatcher;
    /// <summary>
    /// The Serilog logger comes from the static Log, with this class as its source context.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<IssueNewItemAddedNotificationCommandHandler>();

    public IssueNewItemAddedNotificationCommandHandler(INotificationsBulkhead notificationDispatcher)
    {
        _notificationDispatcher = notificationDispatcher;
    }
    
    /// <summary>
    /// The work is synchronous, so the already completed Unit.Task is returned instead of declaring
    /// the method async.
    /// </summary>
    public Task Handle(IssueNewItemAddedNotificationCommand request, CancellationToken cancellationToken)
    {
        _notificationDispatcher.Created(request.ItemId);
        _logger.Debug("Requested dispatching of notification for item added to queue");
        return Unit.Task;
    }
}
