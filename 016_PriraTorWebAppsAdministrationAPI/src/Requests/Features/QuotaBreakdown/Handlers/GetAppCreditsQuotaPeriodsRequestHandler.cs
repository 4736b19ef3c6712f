/*
 * Lists app credit quota periods by reading every AppCreditPools expiry and turning each into a
 * QuotaPeriodModel with a month label and a day-precision key. One entry comes out per pool, in
 * query order, with no de-duplication or sorting.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown.Handlers;

public class GetAppCreditsQuotaPeriodsRequestHandler : IRequestHandler<GetAppCreditsQuotaPeriodsRequest, QuotaPeriodModel[]>
{
    private readonly StorageContext _storageContext;

    public GetAppCreditsQuotaPeriodsRequestHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<QuotaPeriodModel[]> Handle(GetAppCreditsQuotaPeriodsRequest request, CancellationToken cancellationToken)
    {
        var periods = await _storageContext.AppCreditPools
            .Select(y => y.Expiry)
            .ToListAsync();

        // Formatting runs in memory after ToListAsync, so only the Expiry column is fetched and
        // .NET, not the database, turns each DateTime into text.
        return periods
            .Select(y => new QuotaPeriodModel()
            {
                Display = "Quota Ending " + y.ToString("yyyy-MM"),
                Expiry = y.ToString("yyyy-MM-dd"),
            })
            .ToArray();
    }
}
