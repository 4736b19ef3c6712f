/*
 * Builds per-page indexing quota usage for one pool: it takes the expiry from the Since day or
 * else the licence's indexing expiry, finds the pool whose Expiry equals it exactly, sums that
 * pool's IndexingQuotas Units per PageId and names each total from the settings pages. A missing
 * pool yields null, not an empty result.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;
using PriraTor.WebApps.License;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown.Handlers;

public class
    GetIndexingQuotaBreakdownRequestHandler : IRequestHandler<GetIndexingQuotaBreakdownRequest,
        QuotaBreakdownResponseModel>
{
    private readonly StorageContext _storageContext;
    private readonly SettingsModel _settings;
    private readonly ILicenseManager _licenseManager;

    public GetIndexingQuotaBreakdownRequestHandler(
        StorageContext storageContext, 
        SettingsModel settings, 
        ILicenseManager licenseManager)
    {
        _storageContext = storageContext;
        _settings = settings;
        _licenseManager = licenseManager;
    }

    public async Task<QuotaBreakdownResponseModel> Handle(GetIndexingQuotaBreakdownRequest request,
        CancellationToken cancellationToken)
    {
        // Used as-is only when neither Since nor a licence indexing expiry is available.
        var since = DateTime.Now;
        if (!string.IsNullOrEmpty(request.Since))
        {
            since = DateTime.ParseExact(request.Since, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            since = new DateTime(since.Year, since.Month, since.Day);
            // Adding one day and then subtracting 3 ms gives 23:59:59.997 on the given day, the
            // time of day a pool's Expiry must carry to match below.
            since = since.AddDays(1);
            since = since.AddMilliseconds(-3);
        }
        else if(_licenseManager.LicenseQuota?.IndexingQuotaExpiry != null)
        {
            since = _licenseManager.LicenseQuota.IndexingQuotaExpiry.Value;
        }

        var pool = await _storageContext.IndexingPools.Where(y => y.Expiry == since).FirstOrDefaultAsync();
        if (pool is null)
        {
            return null;
        }

        var results = await _storageContext.IndexingQuotas
            .Where(y => y.PoolId == pool.Id)
            .ToListAsync();

        // Grouping runs in memory after ToListAsync; each distinct PageId becomes one row whose
        // QuotaConsumed is the sum of its Units.
        var resultSummarys = results
            .GroupBy(y=>y.PageId)
            .Select(y=>new QuotaBreakdownSummary()
            {
                PageId = y.Key,
                PoolId = pool.Id,
                QuotaConsumed = y.Sum(q=>q.Units)
            })
            .ToList();
        
        foreach (var summary in resultSummarys)
        {
            // Null and empty PageIds form separate groups, so both can show up as Legacy Quota
            // rows with PageId N/A.
            if (string.IsNullOrEmpty(summary.PageId))
            {
                summary.PageName = "Legacy Quota";
                summary.PageId = "N/A";
            }
            else
            {
                // The first AppPages entry with a matching Id names the row; ids not in settings
                // show as Unknown Page.
                summary.PageName =
                    _settings.AppPages.FirstOrDefault(y => y.Id == summary.PageId)?.Name ??
                    "Unknown Page";
            }
        }

        return new QuotaBreakdownResponseModel()
        {
            Results = resultSummarys.ToArray()
        };
    }
}
