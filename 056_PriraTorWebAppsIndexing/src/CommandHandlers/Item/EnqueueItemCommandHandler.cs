/*
 * Puts an existing item back into its queue by loading it by id, applying its Enqueue transition
 * and committing the unit of work.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class EnqueueItemCommandHandler : IRequestHandler<EnqueueItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public EnqueueItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(EnqueueItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        // A missing item throws before Enqueue runs, leaving the store untouched.
        if (item is null) throw new InvalidOperationException($"Unable to locate item {request.ItemId}");

        item.Enqueue();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
