/*
 * Takes an existing item out of its queue by loading it by id, applying its Dequeue transition and
 * committing the change through the repository's unit of work.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class DequeueItemCommandHandler : IRequestHandler<DequeueItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public DequeueItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(DequeueItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        // An unknown id throws before any state change, so nothing is committed.
        if (item is null) throw new InvalidOperationException($"Unable to locate item {request.ItemId}");

        item.Dequeue();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
