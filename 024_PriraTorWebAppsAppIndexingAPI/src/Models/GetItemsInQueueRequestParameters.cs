/*
 * Query options for listing items in a queue: optional paging, filter and sort strings, and flags
 * to include history or metadata.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetItemsInQueueRequestParameters
{
    public int? Limit { get; set; }

    public int? Offset { get; set; }

    public bool IncludeHistory { get; set; }

    public bool IncludeMetadata { get; set; }

    public string? Filter { get; set; }

    public string? Sort { get; set; }
}
