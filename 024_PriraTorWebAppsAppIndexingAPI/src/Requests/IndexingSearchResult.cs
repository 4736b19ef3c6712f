/*
 * Groups one item result with its queue and page results; item and queue are fixed at
 * construction, while the page can be replaced later.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class IndexingSearchResult
    {
        public IndexingSearchResult(RIAItemResult item, RIAQueueResult queue, RIAPageResult page)
        {
            this.Item = item;
            this.Queue = queue;
            this.Page = page;
        }

        public RIAItemResult Item { get; }

        public RIAQueueResult Queue { get; }

        public RIAPageResult Page { get; set; }
    }
}
