/*
 * Contract for storing form sessions: create, look up, list and remove, then commit or roll back.
 */
namespace PriraTor.WebApps.Forms.Sessions;

public interface IFormSessionRepository
{
    Task<FormSession> Create();
    Task<FormSession?> Get(Guid id, CancellationToken cancellationToken);
    Task<IEnumerable<FormSession>> GetAll();
    Task Remove(Guid id);
    Task Commit(CancellationToken ct);
    Task Rollback(CancellationToken ct);
}
