/*
 * Settings for the "increment-counter" stage: the name of one counter.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionIncrementCounterStage : IndexingCustomActionStage
{
    public string? IdCounterName { get; set; }
}
