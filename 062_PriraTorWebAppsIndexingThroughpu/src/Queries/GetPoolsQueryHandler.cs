/*
 * Loads every indexing pool and every quota entry without change tracking, then sums each pool's
 * entry units in memory to report how much of its quota is used. Both tables are read in full
 * before any matching, and the handler returns one summary per pool.
 */
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.Throughput.Queries;

public class GetPoolsQueryHandler : IRequestHandler<GetPoolsQuery, IPoolSummary[]>
{
    private readonly StorageContext _storageContext;

    public GetPoolsQueryHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<IPoolSummary[]> Handle(GetPoolsQuery request,
        CancellationToken cancellationToken)
    {
        var pools = await _storageContext.IndexingPools
            .AsNoTracking()
            .ToListAsync();

        var quotaEntries = await _storageContext.IndexingQuotas
            .AsNoTracking()
            .ToListAsync();

        var result = new List<PoolSummary>();
        foreach (PoolDto pool in pools)
        {
            PoolSummary summary = mapDto(pool);
            // Filters entries by PoolId and sums their Units; a pool with no matching entries gets
            // 0, while entries of 3 and 5 units give 8.
            var total = quotaEntries
                .Where(y => y.PoolId == pool.Id)
                .Sum(y => y.Units);
            summary.UsedQuota = total;

            result.Add(summary);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Copies the stored fields only, leaving UsedQuota at 0 until Handle sets it from the entry
    /// sum.
    /// </summary>
    private static PoolSummary mapDto(PoolDto dto)
        => new PoolSummary
        {
            Id = dto.Id,
            Expiry = dto.Expiry,
            TotalQuota = dto.Quota,
        };

    private class PoolSummary : IPoolSummary
    {
        public Guid Id { get; set; }
        public DateTime Expiry { get; set; }
        public int TotalQuota { get; set; }
        public int UsedQuota { get; set; }
    }
}
