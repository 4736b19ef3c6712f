/*
 * Pairs a MediatR command carrying an item id with its handler, which passes that id to
 * INotificationsBulkhead.Indexed.
 */
using PriraTor.WebApps.Indexing.Notifications;
using MediatR;

namespace PriraTor.WebApps.Indexing.ProcessManagers
{
    public static class IssueItemIndexedNotification
    {
        public class Command : IRequest
        {
            public Guid ItemId { get; }

            public Command(Guid itemId)
            {
                ItemId = itemId;
            }
        }

        public class Handler : IRequestHandler<Command>
        {
            private readonly INotificationsBulkhead _notifications;

            public Handler(INotificationsBulkhead notifications)
            {
                _notifications = notifications;
            }

            public Task Handle(Command request, CancellationToken cancellationToken)
            {
                _notifications.Indexed(request.ItemId);
                // Indexed returns void, so Handle finishes synchronously and returns MediatR's
                // completed Unit task; the cancellation token is never read.
                return Unit.Task;
            }
        }
    }
}
