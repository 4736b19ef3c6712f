/*
 * Plain holder for a single Key and Value string pair, with no validation.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class IndexingApiEndpointHeaderConfig
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
