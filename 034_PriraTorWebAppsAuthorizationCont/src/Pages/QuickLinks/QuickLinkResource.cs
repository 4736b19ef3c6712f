/*
 * Builds a quick link page resource URI from the page id.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.QuickLinks;

public static class QuickLinkResource
{
    public static string ForPage(string pageId) => "http://webapps.prirator.com/resource/quickLink/page#" + pageId;
}
