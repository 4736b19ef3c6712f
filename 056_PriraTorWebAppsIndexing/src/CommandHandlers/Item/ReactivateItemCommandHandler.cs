/*
 * Brings an item back into an open queue, which is either the requested queue or the item's
 * current one. The reactivation records the acting user, adds any supplied notes and raises a
 * reactivation notification, and the unit of work is committed last.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Notifications;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class ReactivateItemCommandHandler : IRequestHandler<ReactivateItemCommand>
{
    private readonly INotificationsBulkhead _notifications;
    private readonly IRepository<IDomainEvent> _repository;

    public ReactivateItemCommandHandler(IRepository<IDomainEvent> repository, INotificationsBulkhead notifications)
    {
        _repository = repository;
        _notifications = notifications;
    }

    public async Task Handle(ReactivateItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException($"Item {request.ItemId} not found");

        // A null QueueId keeps the item where it is. For example, with no queue in the request and
        // the item on queue Q, it is reactivated on Q, and Q must still exist and be open.
        var toQueue = request.QueueId ?? item.QueueId;
        var queue = _repository.Get<Domain.Queue.Queue>(toQueue);
        if (queue is null) throw new InvalidOperationException("Queue does not exist");
        // Both queue checks run before the item changes, so a rejected queue leaves the item as it
        // was loaded.
        if (!queue.IsOpen()) throw new InvalidOperationException("Queue is not open");
        
        item.Reactivate(request.UserId, queue.Id);

        // Null Notes is treated as an empty list. Each note is added under the reactivating user
        // with its own sticky flag.
        foreach (var note in request.Notes ?? Enumerable.Empty<NoteCreator>())
            item.AddNote(note.Content, request.UserId, note.IsSticky);

        dispatchNotification(item, request.UserId);
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private void dispatchNotification(Domain.Item.Item item, string userId)
    {
        _notifications.Reactivated(item.Id, userId);
    }
}
