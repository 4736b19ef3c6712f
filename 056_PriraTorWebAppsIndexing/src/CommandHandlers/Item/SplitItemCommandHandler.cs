/*
 * Splits an item into one new enqueued item per target file, all placed on the source item's
 * queue. The new item ids are returned in the order of the request's files.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class SplitItemCommandHandler : IRequestHandler<SplitItemCommand, Guid[]>
{
    private readonly IRepository<IDomainEvent> _repository;

    public SplitItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task<Guid[]> Handle(SplitItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.SourceId);
        // Items that are already indexed cannot be split.
        if (item.Status is ItemStatus.Indexed)
            throw new InvalidOperationException("Source item is not in a valid state");

        var created = new List<Guid>();
        // Each new item is staged in the repository, and all are committed in one call, so none is
        // stored if the commit fails. An empty file list adds no items and returns an empty array.
        foreach (var fileId in request.TargetFiles)
        {
            var newItem = Domain.Item.Item.SplitFrom(item.Id, item.QueueId, fileId, request.User);
            // Unlike the single-item split handler, which starts a pre-processor, these new items
            // go straight into the queue.
            newItem.Enqueue();

            created.Add(newItem.Id);

            _repository.Add(newItem);
        }
        await _repository.UnitOfWork.Commit(cancellationToken);
        return created.ToArray();
    }
}
