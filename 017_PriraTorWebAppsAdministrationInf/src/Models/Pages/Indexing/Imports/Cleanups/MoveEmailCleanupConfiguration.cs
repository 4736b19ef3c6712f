/*
 * Cleanup subtype whose only setting is the MoveDestinationFolder string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups
{
    public class MoveEmailCleanupConfiguration : CleanupConfiguration
    {
        public string MoveDestinationFolder { get; set; }
    }
}
