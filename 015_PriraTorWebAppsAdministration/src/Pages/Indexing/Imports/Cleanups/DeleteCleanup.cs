/*
 * Import cleanup option with no settings; only its type sets it apart from other IImportCleanup
 * kinds.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups
{
    public class DeleteCleanup : IImportCleanup
    {
    }
}
