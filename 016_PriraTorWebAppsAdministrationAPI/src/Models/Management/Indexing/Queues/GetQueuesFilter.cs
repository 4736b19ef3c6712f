/*
 * Filters queues by optional search text and page id, and sorts by a named field with a descending
 * flag.
 */
#nullable enable
namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues
{
    public class GetQueuesFilter
    {
        public string? Search { get; set; }
        public GetQueuesFilterSort? Sort { get; set; }
        public string? PageId { get; set; }
    }

    public class GetQueuesFilterSort
    {
        public string? By { get; set; }
        public bool Descending { get; set; }
    }
}
