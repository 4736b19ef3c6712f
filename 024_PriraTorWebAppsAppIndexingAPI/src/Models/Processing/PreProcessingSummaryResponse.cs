/*
 * One page of a queue's pre-processor listing: page and queue info, the pre-processors, a manage
 * flag and totals; Page and Queue start as empty objects.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class PreProcessingSummaryResponse
    {
        public PageModel Page { get; set; } = new PageModel();
        public QueueModel Queue { get; set; } = new QueueModel();
        public IEnumerable<Processing.PreProcessor> Items { get; set; }
        public bool CanManage { get; set; }
        public long TotalPreProcessors { get; set; }
        public long TotalPages { get; set; }
    }
}
