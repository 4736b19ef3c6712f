/*
 * One page of a queue's processing summary: page and queue info, the processors on this page, a
 * manage flag and paging counts.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class ProcessingSummaryResponse
    {
        public PageModel Page { get; set; } = new PageModel();
        public QueueModel Queue { get; set; } = new QueueModel();
        public ProcessingSummaryItemModel[] Processors { get; set; }
        public bool CanManage { get; set; }

        /// <summary>
        /// These counts are set by the producer; nothing here ties them to the length of
        /// Processors.
        /// </summary>
        public long PageNumber { get;set; }
        public long TotalPages { get; set; }
        public long TotalProcessors { get; set; }
    }
}
