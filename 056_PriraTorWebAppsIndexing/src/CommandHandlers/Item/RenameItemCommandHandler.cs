/*
 * Renames an item by loading it, passing both the new and the old name from the request to its
 * Rename transition, and committing the change.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class RenameItemCommandHandler : IRequestHandler<RenameItemCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public RenameItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(RenameItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if(item is  null) 
            throw new InvalidOperationException("Item could not be found");
        
        // Note the argument order: the new name comes first, then the old name.
        item.Rename(request.NewName, request.OldName);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
