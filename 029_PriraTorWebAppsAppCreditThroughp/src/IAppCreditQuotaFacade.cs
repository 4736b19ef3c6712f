/*
 * Contract for checking whether app-credit usage may proceed, recording it, listing active and
 * expired pools, and refreshing the license-derived throughput flag.
 */
using PriraTor.WebApps.AppCredit.Throughput.Queries;

namespace PriraTor.WebApps.AppCredit.Throughput;

public interface IAppCreditQuotaFacade
{
    Task<bool> CanProcess();
    Task<bool> Process(Guid entityId, string entity, decimal creditCount, string? pageId, CancellationToken cancellationToken);
    Task<IEnumerable<IPoolSummary>> ActivePools();
    Task<IEnumerable<IPoolSummary>> ExpiredPools();
    void UpdateRequiresThroughput();
}
