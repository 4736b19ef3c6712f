/*
 * Names the single coversheet page view operation as a constant URI string.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Coversheet;

public struct CoversheetOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/coversheet/page#view";
    }
};
