/*
 * Forms an upload page resource URI by appending the page id.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Upload;

public static class UploadResource
{
    public static string ForPage(string pageId) => "http://webapps.prirator.com/resource/upload/page#" + pageId;
}
