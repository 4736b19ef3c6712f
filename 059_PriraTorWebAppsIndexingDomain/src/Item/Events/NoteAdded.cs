/*
 * Records a note added to an item, with the note id, content, author and whether the note is
 * sticky.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class NoteAdded : DomainEvent
{
    public NoteAdded()
    {
    }

    /// <summary>
    /// Content keeps a reference to the NoteContent object, so later changes to that object show up
    /// in this event.
    /// </summary>
    public NoteAdded(Guid noteId, NoteContent content, string userId, bool sticky)
    {
        NoteId = noteId;
        Content = content;
        UserId = userId;
        Sticky = sticky;
    }

    public NoteContent Content { get; set; }

    public string UserId { get; set; }
    
    public bool Sticky { get; set; }
    
    public Guid NoteId { get; set; }
}
