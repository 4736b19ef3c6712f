/*
 * Commit and rollback for the bus; unlike the domain version, Commit needs an explicit
 * cancellation token.
 */
namespace PriraTor.WebApps.Common.Infrastructure.Bus;

public interface IUnitOfWork
{
    Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null);
    void Rollback();
}
