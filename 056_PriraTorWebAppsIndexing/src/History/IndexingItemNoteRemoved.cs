/*
 * Records a removed note, taking the note details from the read-model NoteDto; the message
 * supplies only the user id here. The keys match the note-added entry, so both entries can be read
 * the same way.
 */
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemNoteRemoved: HistoryEvent
{
    public IndexingItemNoteRemoved(NoteRemoved message, NoteDto dto) : base("PriraTor.WebApps.Indexing.NoteRemoved", message.UserId)
    {
        // The id comes from dto.Id rather than the message, and the priority is written as its
        // NotePriority member name, not its number.
        Metadata = new MetadataCollection()
        {
            new SingleMetadataItem("noteId", dto.Id.ToString()),
            new SingleMetadataItem("sticky", dto.Sticky.ToString()),
            new ObjectMetadataItem("note")
            {
                new SingleMetadataItem("type", dto.Type),
                new SingleMetadataItem("title", dto.Title),
                new SingleMetadataItem("message", dto.Message),
                new SingleMetadataItem("priority", Enum.GetName(typeof(NotePriority), dto.Priority)!),
                new SingleMetadataItem("icon", dto.Icon),
                dto.Metadata.ToObject()
            }
        };
    }
}
