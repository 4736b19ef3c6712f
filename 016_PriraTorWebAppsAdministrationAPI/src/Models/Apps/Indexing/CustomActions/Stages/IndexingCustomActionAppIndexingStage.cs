/*
 * Settings for the "app-indexing" stage: an optional queue target, comments, and a CreateQueue
 * flag defaulting to false.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionAppIndexingStage : IndexingCustomActionStage
{
    public QueueLookupModel? Target { get; set; }
    public string? Comments { get; set; }
    public bool CreateQueue { get; set; }
}
