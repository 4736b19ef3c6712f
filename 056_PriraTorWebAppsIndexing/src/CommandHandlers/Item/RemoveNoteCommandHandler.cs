/*
 * Removes one note from an item on behalf of a user. It first checks that the item exists and that
 * it holds a note with the given id that is not already removed, then commits the change.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

public class RemoveNoteCommandHandler : IRequestHandler<RemoveNoteCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public RemoveNoteCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task Handle(RemoveNoteCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Domain.Item.Item>(request.ItemId);
        if (item is null) throw new InvalidOperationException("Item could not be found");

        // Removed notes stay in the list, marked by Removed, so this lookup skips them. Removing
        // the same note twice therefore fails on the second call.
        var note = item.Notes.FirstOrDefault(n => n.Id == request.NoteId && n.Removed == false);
        if (note is null)
            throw new InvalidOperationException("Note could not be found, or is already removed");

        item.RemoveNote(request.NoteId, request.UserId);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
