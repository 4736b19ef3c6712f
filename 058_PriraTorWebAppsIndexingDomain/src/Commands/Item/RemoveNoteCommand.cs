/*
 * MediatR request with no response identifying a note, the item holding it and the acting user,
 * all read-only.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class RemoveNoteCommand: IRequest
{
    public Guid NoteId { get; }
    public Guid ItemId { get; }
    public string UserId { get; }

    public RemoveNoteCommand(Guid noteId, Guid itemId, string userId)
    {
        NoteId = noteId;
        ItemId = itemId;
        UserId = userId;
    }
}
