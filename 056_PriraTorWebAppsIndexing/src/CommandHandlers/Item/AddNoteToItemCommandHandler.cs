/*
 * Adds a note to an existing item through the event-sourced repository and returns the new note's
 * id. Items that are missing or already indexed are refused.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;

public class AddNoteToItemCommandHandler : IRequestHandler<AddNoteToItemCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;

    public AddNoteToItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task<Guid> Handle(AddNoteToItemCommand request, CancellationToken cancellationToken)
    {
        var item = _repository.Get<Item>(request.ItemId);
        // A null result from the repository means no item exists for this id, so the handler
        // throws instead of creating one.
        if (item == null)
        {
            throw new InvalidOperationException("Item not found");
        }

        // Items whose status is Indexed take no more notes. The check runs before AddNote, so no
        // note is recorded for them.
        if (item.Status == ItemStatus.Indexed)
        {
            throw new InvalidOperationException("Cannot add note to indexed item");
        }

        var noteId = item.AddNote(request.Content, request.UserId, request.IsSticky);
        // The change made by AddNote is saved by this Commit. If the commit throws, the note id is
        // never returned.
        await _repository.UnitOfWork.Commit(cancellationToken);

        return noteId;
    }
}
