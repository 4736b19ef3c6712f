/*
 * Settings for the "route" stage, with the same three settings as the app-indexing stage.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionRouteStage : IndexingCustomActionStage
{
    public string? Comments { get; set; }
    public bool CreateQueue { get; set; }
    public QueueLookupModel? Target { get; set; }
}
