using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

/// <summary>
/// Adds a note to an item on behalf of a user; notes are sticky unless stated otherwise, and the
/// Guid is returned.
/// </summary>
public class AddNoteToItemCommand: IRequest<Guid>
{
    public AddNoteToItemCommand(Guid itemId, Domain.Item.NoteContent content, string userId, bool isSticky = true)
    {
        ItemId = itemId;
        Content = content;
        UserId = userId;
        IsSticky = isSticky;
    }

    /// <summary>
    /// A note that the system adds (the download-link pre-processing stage), under the user
    /// "System" as the add-note pre-processing stage writes its notes.
    /// </summary>
    public AddNoteToItemCommand(Guid itemId, Domain.Item.NoteContent content) : this(itemId, content, "System")
    {
    }

    public bool IsSticky { get; set; }

    public Guid ItemId { get; }
    public Domain.Item.NoteContent Content { get; }
    public string UserId { get; }
}
