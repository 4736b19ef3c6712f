using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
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

    // Written for the build: the item as a later read model gives it, which the indexing API's (024) search and
    // next-item handlers read. This read model stores the item's name and size with its file, and its metadata as
    // metadata values; the members below read them from there and are no columns of their own.

    /// <summary>
    /// The item states that the search compares with <see cref="Status"/>. An item queued at a processing stage or
    /// processed by one has been taken out of its queue (processing dequeues it), which this read model stores as
    /// Dequeued.
    /// </summary>
    public static class State
    {
        public const Status QueuedAtStage = Status.Dequeued;
        public const Status ProcessingStage = Status.Dequeued;
    }

    private string _name;
    private long? _size;

    /// <summary>
    /// The item's name: its file's. The item view (<see cref="ReadModelViews.ItemsView"/>) sets it in the query, so a
    /// query over the view can filter and sort on it.
    /// </summary>
    [NotMapped]
    public string Name { get => _name ?? File?.Name; set => _name = value; }

    /// <summary>The item's size: its file's, set in the query by the item view as <see cref="Name"/> is.</summary>
    [NotMapped]
    public long Size { get => _size ?? File?.Size ?? 0; set => _size = value; }

    /// <summary>The item's metadata by field key, from its metadata values (empty where they are not loaded).</summary>
    [NotMapped]
    public ItemMetadata Metadata => new(MetadataValues);

    /// <summary>The item's metadata value for the key as a <typeparamref name="T"/> (see <see cref="ItemMetadata.As{T}"/>).</summary>
    public T MetadataAs<T>(string key, int? dateFormat = null) => Metadata.As<T>(key, dateFormat);
}
