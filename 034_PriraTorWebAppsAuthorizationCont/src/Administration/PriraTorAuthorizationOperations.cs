// Written for the build: the page operations under the name the barcode page handlers (016) use; the same
// operation as AppPageOwnerOperations.
namespace PriraTor.WebApps.Authorization.Contracts.Administration;

public static class PriraTorAuthorizationOperations
{
    public static class Page
    {
        public const string Edit = AppPageOwnerOperations.Edit;
    }
}
