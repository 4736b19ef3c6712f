/*
 * Import cleanup option whose single setting is the MoveDestination string.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups
{
    public class MoveCleanup : IImportCleanup
    {
        public string MoveDestination { get; set; }
    }
}
