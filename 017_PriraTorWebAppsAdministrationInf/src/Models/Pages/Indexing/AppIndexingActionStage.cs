/*
 * Custom action stage settings naming a target queue lookup, comments and a create-queue flag;
 * RouteActionStage has the same members.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class AppIndexingActionStage : CustomActionStage
    {
        public QueueLookup Target { get; set; }
        public string Comments { get; set; }
        public bool CreateQueue { get; set; }
    }
}
