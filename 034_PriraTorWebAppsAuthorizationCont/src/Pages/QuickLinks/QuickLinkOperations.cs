/*
 * Names the quick links page view operation as a nested constant URI.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.QuickLinks;

public struct QuickLinkOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/quickLinks/page#view";
    }
};
