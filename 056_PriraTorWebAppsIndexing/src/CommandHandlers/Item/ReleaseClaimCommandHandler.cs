/*
 * Releases the claim on an item. The item must exist and be currently claimed, and its Release
 * transition is then applied and committed.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

internal class ReleaseClaimCommandHandler : IRequestHandler<ReleaseClaimCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    
    public ReleaseClaimCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task Handle(ReleaseClaimCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException($"Item {request.ItemId} does not exist");
        // An unclaimed item is rejected here, so Release is only ever called on a claimed item.
        if (item.Claimed is null) throw new InvalidOperationException("Cannot release unclaimed item");

        item.Release();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
