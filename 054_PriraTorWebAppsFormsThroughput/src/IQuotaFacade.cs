/*
 * Contract callers use to check whether forms can be processed, charge quota per submitted page,
 * list active or expired pools, and refresh the cached throughput flag.
 */
using PriraTor.WebApps.Forms.Throughput.Queries;

namespace PriraTor.WebApps.Forms.Throughput;

public interface IQuotaFacade
{
    Task<bool> CanProcess();
    Task<bool> CountQuota(Guid submissionId, string pageId, CancellationToken cancellationToken);
    Task<IEnumerable<IPoolSummary>> ActivePools();
    Task<IEnumerable<IPoolSummary>> ExpiredPools();
    void UpdateRequiresThroughput();
}
