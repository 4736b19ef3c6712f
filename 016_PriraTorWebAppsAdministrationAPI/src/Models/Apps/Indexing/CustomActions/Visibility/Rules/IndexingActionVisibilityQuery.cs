/*
 * A query visibility rule: a provider string plus nullable data source and query ids, the same
 * shape as the sql-query stage.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;

public class IndexingActionVisibilityQuery : IndexingCustomActionVisibilityRule
{
    public string? Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
}
