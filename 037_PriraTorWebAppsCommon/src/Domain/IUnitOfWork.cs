/*
 * The commit and rollback contract; the token and the correlation and causation ids are all
 * optional.
 */
namespace PriraTor.WebApps.Common.Domain;

public interface IUnitOfWork
{
    Task Commit(CancellationToken ct = default, Guid? correlationId = null, Guid? causationId = null);       
    void Rollback();
}
