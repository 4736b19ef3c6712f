namespace PriraTor.WebApps.Indexing.Services;

public interface IRecyclingService
{
    /// <summary>
    ///     Schedules outstanding stages to be removed (about to be deleted).
    /// </summary>
    Task RemoveOldFiles(CancellationToken cancellationToken = default);

    /// <summary>
    /// Restoring needs the item and the acting user id as well as the file.
    /// </summary>
    Task RestoreFile(Guid fileId, Guid itemId, string userId, CancellationToken cancellation = default);

    Task DeleteFile(Guid fileId, CancellationToken cancellation = default);
}
