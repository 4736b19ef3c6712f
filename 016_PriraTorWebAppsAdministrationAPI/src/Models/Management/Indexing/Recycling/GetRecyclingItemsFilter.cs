/*
 * Filters recycled items by optional search text and page id, and sorts by a named field with a
 * descending flag.
 */
#nullable enable
namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling
{
    public class GetRecyclingItemsFilter
    {
        public string? Search { get; set; }
        public GetRecyclingItemsFilterSort? Sort { get; set; }
        public string? PageId { get; set; }
    }

    public class GetRecyclingItemsFilterSort
    {
        public string? By { get; set; }
        public bool Descending { get; set; }
    }
}
