/*
 * Query options for listing queues, with type, name, status and page filters, sorting, paging and
 * flags for counts and dates.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetQueuesRequestParameters
{
    public Guid? TypeId { get; set; }

    /// <summary>
    /// Starts true, unlike the other flags here, which default to false.
    /// </summary>
    public bool Empty { get; set; } = true;

    public string? PageId { get; set; }

    public QueueStatus[]? Status { get; set; }

    public string? Sort { get; set; }

    public string? Name { get; set; }

    public bool FriendlyName { get; set; }

    public int? Limit { get; set; }

    public int? Offset { get; set; }

    public bool IncludeCounts { get; set; }

    public bool IncludeDates { get; set; }
}
