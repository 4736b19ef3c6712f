/*
 * Records that a note was removed, by id, along with the user who removed it.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class NoteRemoved : DomainEvent
{
    public NoteRemoved()
    {
    }

    /// <summary>
    /// The id parameter fills NoteId. The parameterless form leaves NoteId Guid.Empty and UserId
    /// null.
    /// </summary>
    public NoteRemoved(Guid id, string userId )
    {
        UserId = userId;
        this.NoteId = id;
    }

    public string UserId { get; set; }
    
    public Guid NoteId { get; set; }
}
