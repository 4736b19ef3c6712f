/*
 * Persistence contract the command handlers use to create and load pools, store quota entries and
 * commit work.
 */
namespace PriraTor.WebApps.Forms.Throughput;

public interface IThroughputRepository
{
    Task<Guid> Create(Pool pool);
    Task<Guid> Create(QuotaEntry entry);
    Task Update(Pool pool);
    Task<Pool?> GetById(Id<Pool> id);
    IUnitOfWork UnitOfWork { get; }
}

public interface IUnitOfWork
{
    Task Commit();
    Task Rollback();
}
