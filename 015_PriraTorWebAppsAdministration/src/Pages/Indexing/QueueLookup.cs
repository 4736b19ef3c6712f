/*
 * Groups three settable targets: a queue, a queue type and a page.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class QueueLookup
    {
        public QueueTarget Queue { get; set; }
        public QueueTypeTarget QueueType { get; set; }
        public PageTarget Page { get; set; }
    }
}
