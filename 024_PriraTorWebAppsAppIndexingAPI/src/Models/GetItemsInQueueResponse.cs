/*
 * Page of queue item details with limit, offset and count values.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetItemsInQueueResponse
{
    public int Limit { get; set; }
    public int Offset { get; set; }
    public int Count { get; set; }
    public ItemDetail[] Items { get; set; }
}
