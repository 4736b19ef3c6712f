using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using NodaTime;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

/// <summary>
/// A queued item with its file, claim, notes, metadata and processing runs. The processing
/// collections start empty, so they are never null.
/// </summary>
public class ItemDto
{
    public Guid Id { get; set; }
    public FileDto File { get; set; }
    public DateTimeOffset Added { get; set; }
    /// <summary>
    /// Null while the item is not in a queue.
    /// </summary>
    public DateTimeOffset? InQueueSince { get; set; }
    public DateTimeOffset? Modified { get; set; }
    public int Version { get; set; }
    public Guid QueueId { get; set; }
    public QueueDto Queue { get; set; }
    public Status Status { get; set; }
    public ClaimedDto Claimed { get; set; }
    /// <summary>
    /// Set only when this item was derived from another item.
    /// </summary>
    public Guid? ParentItemId { get; set; }
    public DateTimeOffset? Indexed { get; set; }
    /// <summary>
    /// These have no initializer, so they stay null unless loaded or assigned.
    /// </summary>
    public ICollection<NoteDto> Notes { get; set; }
    public ICollection<MetadataValueDto> MetadataValues { get; set; }
    public ICollection<PreProcessorDto> PreProcessors { get; set; } = new List<PreProcessorDto>();
    public ICollection<ProcessorDto> Processors { get; set; } = new List<ProcessorDto>();
    public ICollection<ProcessorV2Dto> ProcesorsV2 { get; set; } = new List<ProcessorV2Dto>();
}
