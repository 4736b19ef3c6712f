/*
 * Decides whether app-credit usage may be processed and records that usage against a quota pool. A
 * static flag switches quota checks on. UpdateRequiresThroughput sets it from the license, and the
 * constructor calls that method. When the flag is off, CanProcess always allows and Process
 * records nothing. When it is on, each call asks the mediator for all pools, keeps those whose
 * expiry equals the license quota expiry, and picks the earliest-expiring one with quota left. If
 * none qualifies, the license's overage flag decides whether to refuse or to fall back to an
 * exhausted active pool, and usage is recorded by sending a RecordEntryCommand.
 */
using MediatR;
using PriraTor.WebApps.AppCredit.Throughput.Commands;
using PriraTor.WebApps.AppCredit.Throughput.Queries;
using PriraTor.WebApps.License;
using LicensingLicense = PriraTor.WebApps.Licensing.License;

namespace PriraTor.WebApps.AppCredit.Throughput;

public class AppCreditQuotaFacade : IAppCreditQuotaFacade
{
    private readonly ILicenseManager _licenseManager;
    private readonly IMediator _mediator;
    /// <summary>
    /// Static, so a value set by any instance is seen by every instance until
    /// UpdateRequiresThroughput runs again.
    /// </summary>
    private static bool _requiresThroughput { get; set; }

    private readonly Serilog.ILogger _logger = Serilog.Log.ForContext<AppCreditQuotaFacade>();

    public AppCreditQuotaFacade(ILicenseManager licenseManager, IMediator mediator)
    {
        _licenseManager = licenseManager;
        _mediator = mediator;
        UpdateRequiresThroughput();
    }

    public async Task<bool> CanProcess()
    {
        // Short-circuits: when throughput is off, no pool query is sent.
        return !_requiresThroughput || await hasQuota();
    }

    private async Task<bool> hasQuota()
    {
        var poolId = await getBestPool();
        var isQuotaAvailable = poolId.HasValue;
        if (!isQuotaAvailable)
        {
            // With overage allowed, having no pool with quota left does not block processing.
            if (!_licenseManager.LicenseQuota.AppCreditQuotaOverageAllowed)
            {
                _logger.Warning("No available pool to consume quota from");
                return false;
            }
            _logger.Debug("No available pool to consume quota from with overage");
            return true;
        }
        
        return isQuotaAvailable;
    }

    private bool requireThroughput()
    {
        // A missing license manager, license or module list all end the chain as null, which gives
        // false.
        var appCredits = _licenseManager?.License?.LicensedModules?.FirstOrDefault(module => module.Name == "AppCredits");
        if (appCredits == null)
        {
            return false;
        }

        if (!appCredits.Enabled)
        {
            return false;
        }

        var quota = appCredits.Options.FirstOrDefault(option => option.Name == "Quota");
        if (quota == null)
        {
            return false;
        }
        // Example: "500" gives true; "0", "" or "abc" give false; "-1" gives true, since only zero
        // is excluded.
        return int.TryParse(quota.Value, out var moduleQuotaValue) && moduleQuotaValue != 0;
    }
    
    public async Task<bool> Process(Guid entityId, string entity, decimal creditCount, string? pageId, CancellationToken cancellationToken)
    {
        // False means nothing was recorded; true means an entry command was sent.
        if (!_requiresThroughput)
        {
            return false;
        }

        var poolId = await getBestPool();
        if (poolId == null)
        {
            if (_licenseManager.LicenseQuota.AppCreditQuotaOverageAllowed)
            {
                // This fallback ignores remaining quota, so the entry can push an active pool past
                // its total.
                var current = await getCurrentPool();
                if (!current.HasValue)
                {
                    return false;
                }
                poolId = current;
            }
            else
            {
                _logger.Warning("No available pool to consume quota from");
                return false;
            }
        }
        var command = new RecordEntryCommand(entityId, entity, creditCount, poolId.Value, pageId);
        await _mediator.Send(command, cancellationToken);
        return true;
    }

    private async Task<Guid?> getCurrentPool()
    {
        // Earliest-expiring active pool regardless of usage; null only when no pool is active.
        return (await ActivePools())
            .OrderBy(p => p.Expiry).FirstOrDefault()?
            .Id;
    }

    private async Task<Guid?> getBestPool()
    {
        // Example: active pools at used/total 100/100 and 20.5/50 yield the second; a pool at
        // 99.9/100 still qualifies because the test is a strict less-than on the decimal used
        // amount.
        return (await ActivePools())
            .Where(notExceededQuota)
            .OrderBy(p => p.Expiry).FirstOrDefault()?
            .Id;
    }

    public async Task<IEnumerable<IPoolSummary>> ActivePools()
    {
        // Each call sends a fresh GetPoolsQuery, so Process can query twice when it falls back.
        return (await _mediator.Send(new Queries.GetPoolsQuery())).Where(isActive);
    }
    public async Task<IEnumerable<IPoolSummary>> ExpiredPools()
    {
        return (await _mediator.Send(new Queries.GetPoolsQuery()))
               .Where(summary => !isActive(summary));
    }

    private bool isActive(IPoolSummary summary)
    {
        // Active means an exact expiry match; when LicenseQuota or its expiry is null, the
        // comparison is false and every pool counts as expired.
        return summary.Expiry == _licenseManager.LicenseQuota?.AppCreditQuotaExpiry;
    }

    private static bool notExceededQuota(IPoolSummary summary)
    {
        return summary.UsedQuota < summary.TotalQuota;
    }
    
    public void UpdateRequiresThroughput()
    {
        _requiresThroughput = requireThroughput();
    }
}
