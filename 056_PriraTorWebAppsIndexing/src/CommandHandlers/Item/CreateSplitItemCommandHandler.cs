/*
 * Creates one child item split from an existing parent item, starts a pre-processor for it and
 * then notifies listeners of the split. The parent is loaded from the event-sourced repository,
 * and the new item takes the parent's id and queue plus the requested file and user. A
 * pre-processor for the new item, the parent job and the same queue is started at the requested
 * stage. Both aggregates are staged before one shared commit, and the split notification goes out
 * only after that commit returns.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Notifications;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class CreateSplitItemCommandHandler : IRequestHandler<CreateSplitItemCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly INotificationsBulkhead _notifications;

    public CreateSplitItemCommandHandler(IRepository<IDomainEvent> repository,
        INotificationsBulkhead notifications)
    {
        _repository = repository;
        _notifications = notifications;
    }

    public async Task<Guid> Handle(CreateSplitItemCommand request, CancellationToken cancellationToken)
    {
        var sourceItem = _repository.Get<Domain.Item.Item>(request.ParentItemId);
        // A missing parent aborts before anything is added, so no orphan item or pre-processor is
        // staged.
        if (sourceItem is null) throw new InvalidOperationException("Parent item does not exist");

        var newItem = Domain.Item.Item.SplitFrom(sourceItem.Id, sourceItem.QueueId, request.FileId, request.User);
        _repository.Add(newItem);

        var preProcessor = Domain.PreProcessor.PreProcessor.Create(newItem.Id, request.ParentJob, newItem.QueueId);
        preProcessor.Start(request.NextStage);
        _repository.Add(preProcessor);

        // If the commit throws, the notification below is never sent.
        await _repository.UnitOfWork.Commit(cancellationToken);

        //Send notification now we've added to the queue
        dispatchNotification(newItem);
        
        // Returns the new item's id.
        return newItem.Id;
    }

    private void dispatchNotification(Domain.Item.Item item)
    {
        _notifications.Split(item.Id);
    }
}
