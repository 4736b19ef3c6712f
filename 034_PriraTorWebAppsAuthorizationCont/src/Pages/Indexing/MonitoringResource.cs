/*
 * Builds a page's monitoring resource URI, using the page id as the fragment.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Indexing
{
    public static class MonitoringResource
    {
        public static string ForPage(string pageId)
        {
            // A null id leaves the fragment empty.
            return $"http://webapps.prirator.com/resource/monitoring/page#{pageId}";
        }
    }
}
