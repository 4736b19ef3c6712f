/*
 * Lists indexing quota periods by reading every IndexingPools expiry and turning each into a
 * QuotaPeriodModel with a month label and a day-precision key. One entry comes out per pool, in
 * query order, unsorted and not de-duplicated.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown.Handlers;

public class GetIndexingQuotaPeriodsRequestHandler : IRequestHandler<GetIndexingQuotaPeriodsRequest, QuotaPeriodModel[]>
{
    private readonly StorageContext _storageContext;

    public GetIndexingQuotaPeriodsRequestHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<QuotaPeriodModel[]> Handle(GetIndexingQuotaPeriodsRequest request, CancellationToken cancellationToken)
    {
        var periods = await _storageContext.IndexingPools
            .Select(y => y.Expiry)
            .ToListAsync();

        // Expiry uses yyyy-MM-dd, the format GetIndexingQuotaBreakdownRequestHandler parses Since
        // with, so an entry can be sent back as a breakdown request.
        return periods
            .Select(y => new QuotaPeriodModel()
            {
                Display = "Quota Ending " + y.ToString("yyyy-MM"),
                Expiry = y.ToString("yyyy-MM-dd"),
            })
            .ToArray();
    }
}
