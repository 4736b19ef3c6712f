/*
 * Storage contract for pools and quota entries, with explicit commit and rollback.
 */
namespace PriraTor.WebApps.AppCredit.Throughput;

public interface IQuotaRepository
{
    Task CreateQuotaEntry(QuotaEntry entry);
    Task CreatePool(Pool pool);
    Task UpdatePool(Pool pool);
    Task<Pool?> GetPool(Guid id);
    Task Commit();
    Task Rollback();
}
