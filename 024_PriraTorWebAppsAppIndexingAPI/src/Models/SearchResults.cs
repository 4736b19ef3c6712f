/*
 * Search results grouped by page.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SearchResults
    {
        public PageResult[] Pages { get; set; }
    }
}
