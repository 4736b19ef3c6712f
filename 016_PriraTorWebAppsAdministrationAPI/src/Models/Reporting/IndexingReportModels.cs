/*
 * Shapes an indexing report. A sheet holds item lines together with the metadata columns, and each
 * line carries item, queue and last-action details plus its own metadata pairs.
 */
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Reporting;

public class IndexingReportSheet
{
    public IndexingReportLine[] Lines { get; set; }
    public MetadataPair[] MetadataColumns { get; set; }
}

public class IndexingReportLine
{
    public Guid ItemId { get; set; }
    public Status ItemStatus { get; set; }
    public string Name { get; set; }
    public long FileSize { get; set; }
    public DateTimeOffset? LastActionedDateTimeOffset { get; set; }
    public string? LastActionedBy { get; set; }
    public string? LastActionedByEmail { get; set; }
    public string LastAction { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset LastModified { get; set; }
    public string PageId { get; set; }
    public string PageName { get; set; }
    public Guid QueueId { get; set; }
    public string QueueName { get; set; }
    public string QueueStatus { get; set; }
    public string? LatestNote { get; set; }
    public DateTimeOffset? InQueueSince { get; set; }

    /// <summary>
    /// Newtonsoft's JsonIgnore keeps the raw metadata collection out of serialized output, so only
    /// the flattened LineMetadata pairs reach the report.
    /// </summary>
    [JsonIgnore]
    public WebApps.Metadata.IMetadataCollection? MetaDataCollection { get; set; }
    public MetadataPair[] LineMetadata { get; set; }
}

public class MetadataPair
{
    public string Id { get; set; }
    /// <summary>
    /// A null Value means that metadata field has no value for the line.
    /// </summary>
    public string? Value { get; set; }

    // The name the report handler orders columns by.
    [JsonIgnore]
    public string Key => Id;
}
