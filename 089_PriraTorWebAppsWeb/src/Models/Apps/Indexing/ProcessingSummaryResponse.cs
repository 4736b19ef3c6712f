/*
 * A page of processing summary rows. Page and Queue start as new instances rather than null.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class ProcessingSummaryResponse
    {
        public ProcessingSummaryItemModel[] Items { get; set; }
        public PageModel Page { get; set; } = new PageModel();
        public QueueModel Queue { get; set; } = new QueueModel();
    }
}
