/*
 * Note attached to an item, with display fields, a priority and a sticky flag. Removed marks the
 * note as removed while the row stays, and Metadata holds an IMetadataCollection.
 */
using System;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Metadata;


namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class NoteDto
{
    public Guid Id { get; set; }
    
    public Guid ItemId { get; set; }
    
    public ItemDto Item { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public bool Removed { get; set; }
    public string Type { get; set; }
    public string Icon { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
    public IMetadataCollection Metadata { get; set; }
    public NotePriority Priority { get; set; }
    public bool Sticky { get; set; }
}
