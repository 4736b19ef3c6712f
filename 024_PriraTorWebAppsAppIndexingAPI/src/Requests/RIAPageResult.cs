/*
 * Holds a page's id and name for a result.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class RIAPageResult
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
