namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups;

public class DeleteCleanupConfiguration : CleanupConfiguration; // Deleting means no state, empty marker class
