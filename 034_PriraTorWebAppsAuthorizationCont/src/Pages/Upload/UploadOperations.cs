/*
 * Names the upload page's view operation as a constant URI string.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Upload;

public struct UploadOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/upload/page#view";
    }
};
