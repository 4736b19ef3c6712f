/*
 * Reads every form pool and every quota entry without change tracking, then totals, per pool, the
 * Units of the quota entries that point at it, returning one summary per pool with its quota limit
 * and amount used.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Throughput.Queries;

public class GetPoolsQueryHandler : IRequestHandler<GetPoolsQuery, IPoolSummary[]>
{
    private readonly StorageContext _context;

    public GetPoolsQueryHandler(StorageContext context)
    {
        _context = context;
    }

    public async Task<IPoolSummary[]> Handle(GetPoolsQuery request, CancellationToken cancellationToken)
    {
        // Both tables are loaded whole into memory, and matching is done in the loop below, so
        // work grows with pools times quota entries.
        var pools = await _context.FormPools
            .AsNoTracking()
            .ToListAsync();

        // Get all quota entries
        var quotaEntries = await _context.FormQuotas
            .AsNoTracking()
            .ToListAsync();

        var pooleInfos = new List<PoolSummary>();
        foreach (var pool in pools)
        {
            var info = new PoolSummary
            {
                Id = pool.Id,
                Expiry = pool.Expiry,
                TotalQuota = pool.Quota
            };
            var quotas = quotaEntries.Where(y => y.PoolId == pool.Id).ToList();
            // A pool with no matching entries gets 0; entries with Units 3 and 5 give 8.
            info.UsedQuota = quotas.Sum(p => p.Units);
            pooleInfos.Add(info);
        }

        return pooleInfos.ToArray();


    }

    /// <summary>
    /// Callers see only the IPoolSummary interface.
    /// </summary>
    private class PoolSummary : IPoolSummary
    {
        public Guid Id { get; set; }

        public DateTime Expiry { get; set; }

        public int TotalQuota { get; set; }

        public int UsedQuota { get; set; }
    }
}
