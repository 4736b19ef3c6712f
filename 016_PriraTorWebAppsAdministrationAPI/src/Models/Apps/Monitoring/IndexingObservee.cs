/*
 * Observee of type "indexing" that names a page, queue type and queue by Id, with flags for
 * viewing and showing indexed items.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class IndexingObservee : Observee
{
    public override string Type => "indexing";
    public string? PageId { get; set; }
    public string? QueueTypeId { get; set; }
    public string? QueueId { get; set; }
    public bool AllowView { get; set; }
    public bool ShowIndexed { get; set; }
}
