/*
 * Answers a pools query by loading every pool and every quota entry without tracking, then
 * building one summary per pool. Each summary's TotalQuota comes from the pool's Quota, and
 * UsedQuota is the sum of the units of the entries pointing at that pool.
 */
using PriraTor.WebApps.Administration.Storage;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.AppCredit.Throughput.Queries;

public class GetPoolsQueryHandler : IRequestHandler<GetPoolsQuery, IPoolSummary[]>
{
    private readonly StorageContext _storageContext;

    public GetPoolsQueryHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<IPoolSummary[]> Handle(GetPoolsQuery request, CancellationToken cancellationToken)
    {
        var pools = await _storageContext.AppCreditPools.AsNoTracking().ToListAsync();
        var quotas = await _storageContext.AppCreditQuotas.AsNoTracking().ToListAsync();

        List<PoolSummary> result = new();
        foreach (var pool in pools)
        {
            var mapped = mapDto(pool);
            // Runs in memory over the full entry list for each pool. For example, entries of 5 and
            // 3 units give a UsedQuota of 8, and a pool with no entries gets 0.
            var usedQuota = quotas.Where(y => y.PoolId == pool.Id).Sum(y => y.Units);
            mapped.UsedQuota = usedQuota;
            result.Add(mapped);
        }

        return result.ToArray();
    }

    private static PoolSummary mapDto(Administration.Storage.Dto.Throughput.AppCredit.PoolDto dto)
    {
        return new PoolSummary()
        {
            Id = dto.Id,
            Expiry = dto.Expiry,
            TotalQuota = dto.Quota
        };
    }

    /// <summary>
    /// Kept private so callers only ever see the IPoolSummary interface.
    /// </summary>
    private class PoolSummary : IPoolSummary
    {
        public Guid Id { get; set; }

        public DateTime Expiry { get; set; }

        public int TotalQuota { get; set; }

        public decimal UsedQuota { get; set; }
    }
}
