/*
 * Turns a NoteAdded domain message into a history entry holding the note id, the sticky flag and a
 * nested "note" object with the note's content.
 */
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemNoteAdded: HistoryEvent
{
    public IndexingItemNoteAdded(NoteAdded message) : base("PriraTor.WebApps.Indexing.NoteAdded", message.UserId)
    {
        // Replaces the metadata wholesale. The sticky flag becomes "True" or "False" through
        // ToString, and the priority is stored as its NotePriority member name. The content's own
        // metadata goes inside "note" as one child item.
        Metadata = new MetadataCollection()
        {
            new SingleMetadataItem("noteId", message.NoteId.ToString()),
            new SingleMetadataItem("sticky", message.Sticky.ToString()),
            new ObjectMetadataItem("note")
            {
                new SingleMetadataItem("type", message.Content.Type),
                new SingleMetadataItem("title", message.Content.Title),
                new SingleMetadataItem("message", message.Content.Message),
                new SingleMetadataItem("priority", Enum.GetName(typeof(NotePriority), message.Content.Priority)!),
                new SingleMetadataItem("icon", message.Content.Icon),
                message.Content.Metadata.ToObject()
            }
        };
    }
}
