// Written for the build: the handlers of the forms and app-credit quota breakdowns (not shipped), as the shipped
// indexing one (GetIndexingQuotaBreakdownRequestHandler): the pool whose expiry is the end of the given day
// ("yyyy-MM-dd", a period the periods requests list), else the licence's current one, and its quota entries
// summed per page.
using System.Globalization;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.License;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown.Handlers;

/// <summary>
/// Shared by both breakdown handlers: Expiry picks which pool to read, and Summarise turns that
/// pool's quota entries into one row per page.
/// </summary>
internal static class QuotaBreakdown
{
    /// <summary>The last moment of the given day, as the pools store their expiry; else the licence's expiry.</summary>
    public static DateTime Expiry(string since, DateTime? licensed)
    {
        // With no day given, the licence's expiry for that quota is used, or the current time when
        // the licence gives none; a pool is found only when its Expiry equals this value exactly.
        if (string.IsNullOrEmpty(since))
            return licensed ?? DateTime.Now;
        // ParseExact throws FormatException on text that is not in yyyy-MM-dd form, so a malformed
        // day fails rather than falling back to the licence's expiry.
        var day = DateTime.ParseExact(since, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        // Midnight of the day, plus one day, minus 3 ms gives 23:59:59.997 of that same day, which
        // is the value a pool's Expiry must equal for the lookup to match.
        return day.Date.AddDays(1).AddMilliseconds(-3);
    }

    /// <summary>
    /// Entries are grouped by page id. An empty or null id becomes a single "N/A" row named "Legacy
    /// Quota", and an id missing from the settings' app pages is named "Unknown Page". For example,
    /// (A,2), (A,3) and ("",1) give row A with 5 and row N/A with 1.
    /// </summary>
    public static QuotaBreakdownResponseModel Summarise(Guid poolId, IEnumerable<(string PageId, decimal Units)> entries, SettingsModel settings) => new()
    {
        Results = entries
            .GroupBy(entry => entry.PageId)
            .Select(page => new QuotaBreakdownSummary
            {
                PoolId = poolId,
                PageId = string.IsNullOrEmpty(page.Key) ? "N/A" : page.Key,
                PageName = string.IsNullOrEmpty(page.Key)
                    ? "Legacy Quota"
                    : settings.AppPages.FirstOrDefault(p => p.Id == page.Key)?.Name ?? "Unknown Page",
                QuotaConsumed = page.Sum(entry => entry.Units)
            })
            .ToArray()
    };
}

public class GetFormsQuotaBreakdownRequestHandler : IRequestHandler<GetFormsQuotaBreakdownRequest, QuotaBreakdownResponseModel>
{
    private readonly StorageContext _storageContext;
    private readonly SettingsModel _settings;
    private readonly ILicenseManager _licenseManager;

    public GetFormsQuotaBreakdownRequestHandler(StorageContext storageContext, SettingsModel settings, ILicenseManager licenseManager)
    {
        _storageContext = storageContext;
        _settings = settings;
        _licenseManager = licenseManager;
    }

    /// <summary>No pool for the period answers null, as the indexing breakdown.</summary>
    public async Task<QuotaBreakdownResponseModel> Handle(GetFormsQuotaBreakdownRequest request, CancellationToken cancellationToken)
    {
        // When the request names no day, the forms pool is chosen by the licence's
        // FormsQuotaExpiry.
        var expiry = QuotaBreakdown.Expiry(request.Since, _licenseManager.LicenseQuota?.FormsQuotaExpiry);
        // If several pools share the expiry, the first one returned is used.
        var pool = await _storageContext.FormPools.FirstOrDefaultAsync(p => p.Expiry == expiry, cancellationToken);
        if (pool is null)
            return null;
        // All of the pool's entries are loaded, then grouped per page in memory by Summarise.
        var entries = await _storageContext.FormQuotas.Where(q => q.PoolId == pool.Id).ToListAsync(cancellationToken);
        // Units is cast to decimal to fit the tuple that Summarise shares with the app-credit
        // handler.
        return QuotaBreakdown.Summarise(pool.Id, entries.Select(q => (q.PageId, (decimal)q.Units)), _settings);
    }
}

public class GetAppCreditsQuotaBreakdownRequestHandler : IRequestHandler<GetAppCreditsQuotaBreakdownRequest, QuotaBreakdownResponseModel>
{
    private readonly StorageContext _storageContext;
    private readonly SettingsModel _settings;
    private readonly ILicenseManager _licenseManager;

    public GetAppCreditsQuotaBreakdownRequestHandler(StorageContext storageContext, SettingsModel settings, ILicenseManager licenseManager)
    {
        _storageContext = storageContext;
        _settings = settings;
        _licenseManager = licenseManager;
    }

    public async Task<QuotaBreakdownResponseModel> Handle(GetAppCreditsQuotaBreakdownRequest request, CancellationToken cancellationToken)
    {
        // When the request names no day, the app-credit pool is chosen by the licence's
        // AppCreditQuotaExpiry.
        var expiry = QuotaBreakdown.Expiry(request.Since, _licenseManager.LicenseQuota?.AppCreditQuotaExpiry);
        var pool = await _storageContext.AppCreditPools.FirstOrDefaultAsync(p => p.Expiry == expiry, cancellationToken);
        // A missing pool answers null, the same as the forms breakdown.
        if (pool is null)
            return null;
        var entries = await _storageContext.AppCreditQuotas.Where(q => q.PoolId == pool.Id).ToListAsync(cancellationToken);
        // Units is passed without a cast, unlike the forms entries.
        return QuotaBreakdown.Summarise(pool.Id, entries.Select(q => (q.PageId, q.Units)), _settings);
    }
}
