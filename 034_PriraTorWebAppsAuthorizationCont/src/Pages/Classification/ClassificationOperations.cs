/*
 * Defines the classification page's view, upload and manage operation URIs. They differ only in
 * the fragment after the hash, so matching must compare the whole string.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Classification;

public struct ClassificationOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/classification/page#view";
        public const string Upload = "http://webapps.prirator.com/authorization/operations/classification/page#upload";
        public const string Manage = "http://webapps.prirator.com/authorization/operations/classification/page#manage";
    }
};
