/*
 * Extends the custom action stage with an optional data source id and an optional data query id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionSqlQueryStage : IndexingCustomActionStage
{
    public Guid? DataSourceId { get; set; }

    public Guid? DataQueryId { get; set; }
}
