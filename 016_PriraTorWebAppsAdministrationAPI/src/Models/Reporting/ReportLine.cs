/*
 * One row of a report: an item's id, status, name, size and timestamps, who last acted on it and
 * how, its page and queue placement, latest note and metadata.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Metadata;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Reporting;

public class ReportLine
{
    public Guid ItemId { get; set; }
    public Status ItemStatus { get; set; }
    public string Name { get; set; }
    public long FileSize { get; set; }
    /// <summary>
    /// Nullable, unlike Created and LastModified, so rows for items with no recorded action still
    /// fit.
    /// </summary>
    public DateTimeOffset? LastActionedDateTimeOffset { get; set; }
    public string LastActionedBy { get; set; }
    public string? LastActionedByEmail { get; set; }
    public string? LastAction { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset LastModified { get; set; }
    public string? PageId { get; set; }
    public string? PageName { get; set; }
    public Guid QueueId { get; set; }
    public string? QueueName { get; set; }
    public string? QueueStatus { get; set; }
    public string? LatestNote { get; set; }
    public DateTimeOffset? InQueueSince { get; set; }
    /// <summary>
    /// Excluded from Newtonsoft.Json serialization, so of the two metadata members only
    /// LineMetadata appears in serialized output.
    /// </summary>
    [JsonIgnore]
    public IMetadataCollection? MetaDataCollection { get; set; }
    public MetadataPair[]? LineMetadata { get; set; }
}
