using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;

/// <summary>
/// This may be quite evolutionary rather than instant.
/// The end goal was to have an interface that restricts calls made to a unit of work when handling
/// process manager events. This to prevent calling a Commit() at the wrong time and sending emitted commands immediately.
/// </summary>
public interface IManagerUnitOfWork : IDisposable
{
    Task Begin();

    /// <summary>
    /// With publishCommands false, the work commits without sending emitted commands.
    /// </summary>
    Task Commit(bool publishCommands = true);

    Task Rollback();
    /// <summary>
    /// Tracks the last handled event id.
    /// </summary>
    Task<Guid?> GetLastHandled();
    void SetLastHandled(Guid eventId);
}
