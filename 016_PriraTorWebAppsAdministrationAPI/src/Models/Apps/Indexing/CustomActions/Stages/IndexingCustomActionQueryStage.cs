/*
 * Settings for the "sql-query" stage: a provider string plus nullable data source and query ids.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionQueryStage : IndexingCustomActionStage
{
    public string? Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
}
