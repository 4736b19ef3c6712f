/*
 * Settings for the "duplicate-item" stage: one optional queue target.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionDuplicateItemStage : IndexingCustomActionStage
{
    public QueueLookupModel? Target { get; set; }
}
