using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    /// <summary>
    /// Stage settings with a queue lookup target, comments and a create-queue flag, matching
    /// AppIndexingActionStage member for member.
    /// </summary>
    public class RouteActionStage : CustomActionStage
    {
        public QueueLookup Target { get; set; }
        public string Comments { get; set; }
        public bool CreateQueue { get; set; }
    }
}
