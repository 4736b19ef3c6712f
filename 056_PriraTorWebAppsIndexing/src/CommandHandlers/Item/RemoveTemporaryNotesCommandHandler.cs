/*
 * Clears an item's temporary notes and commits the change, refusing when the item is missing or
 * already indexed.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class RemoveTemporaryNotesCommandHandler : IRequestHandler<RemoveTemporaryNotesCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public RemoveTemporaryNotesCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task Handle(RemoveTemporaryNotesCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException("Item not found");
        // Indexed items are rejected before RemoveTemporaryNotes runs, so their notes are left as
        // they are.
        if (item.Status == ItemStatus.Indexed) throw new InvalidOperationException("Item is already indexed");
        
        // The item itself decides which of its notes count as temporary.
        item.RemoveTemporaryNotes();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
