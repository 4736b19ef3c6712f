/*
 * Cleanup subtype whose only setting is the MoveDestination string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups
{
    public class MoveCleanupConfiguration : CleanupConfiguration
    {
        public string MoveDestination { get; set; }
    }
}
