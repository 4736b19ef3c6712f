/*
 * Page of queue models with the limit, offset and total count.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetQueuesResponse
{
    public int Limit { get; set; }
    public int Offset { get; set; }
    public int Total { get; set; }
    public IndexingQueueModel[] Queues { get; set; }
}
