/*
 * Stage settings holding an event type and a comment, both free strings.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class HistoryActionStage : CustomActionStage
    {
        public string EventType { get; set; }

        public string Comment { get; set; }
    }
}
