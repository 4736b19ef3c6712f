/*
 * Answers a MediatR pools query by loading every capture pool and every capture quota row
 * untracked, then summing per pool the Units of the quota rows whose Pool matches that pool's Id.
 * Each pool is wrapped with its summed consumption in a nested read-only type, whose Usage pairs
 * the pool's Quota with that sum.
 */
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture;

using MediatR;

using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Capture.Throughput.Queries;

public class GetPoolsQueryHandler : IRequestHandler<GetPoolsQuery, IEnumerable<IThroughputPool>>
{
    private readonly StorageContext _storageContext;

    public GetPoolsQueryHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<IEnumerable<IThroughputPool>> Handle(GetPoolsQuery request, CancellationToken cancellationToken)
    {
        var pools = await _storageContext.CapturePools.AsNoTracking().ToListAsync();
        // Both tables are read whole and matched in memory, so a pool with no quota rows ends up
        // with a consumption of 0.
        var captures = await _storageContext.CaptureQuotas.AsNoTracking().ToListAsync();

        List<ThroughputPool> res = [];
        foreach (var pool in pools)
        {
            // For example, quota rows of 3 and 5 units for one pool give a consumption of 8.
            var consumption = (
                from p in captures.Where(y => y.Pool == pool.Id).ToList()
                select p.Units).Sum();

            var t = new ThroughputPool(pool, consumption);
            res.Add(t);
        }

        return res;
    }

    private class ThroughputPool : IThroughputPool
    {
        public ThroughputPool(PoolDto dto, long consumed)
        {
            Id = (Domain.PoolId)dto.Id;
            License = dto.License;
            Expiry = dto.Expiry;
            Usage = new ThroughputPoolUsage(dto, consumed);
        }

        public Domain.PoolId Id { get; }

        public Guid License { get; }

        public DateTime Expiry { get; }

        public IThroughputPoolUsage Usage { get; }

        private class ThroughputPoolUsage : IThroughputPoolUsage
        {
            public ThroughputPoolUsage(PoolDto dto, long consumed)
            {
                Id = (Domain.PoolId)dto.Id;
                Quota = dto.Quota;
                Consumed = consumed;
            }

            public Domain.PoolId Id { get; }

            public long Quota { get; }

            public long Consumed { get; }
        }
    }
}
