/*
 * Builds a forms page resource URI ending in the given page id.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Forms;

public static class FormsResource
{
    public static string ForPage(string pageId) => "http://webapps.prirator.com/resource/forms/page#" + pageId;
}
