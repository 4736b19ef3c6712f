/*
 * Names the barcode page's view operation as a nested constant URI.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Barcode;

public struct BarcodeOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/barcode/page#view";
    }
};
