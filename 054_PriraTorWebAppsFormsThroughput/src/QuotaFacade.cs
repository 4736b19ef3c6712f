/*
 * Decides whether forms submissions may be processed and charges quota for them. A static flag
 * computed from the license's forms module turns pool checks on. When the flag is set, a pool is
 * picked from those whose expiry equals the license quota expiry and that have quota left. If
 * overage is allowed and no such pool exists, it falls back to any of those pools. Each check
 * fetches pools with a fresh GetPoolsQuery.
 */
using PriraTor.WebApps.Forms.Throughput.Commands;
using PriraTor.WebApps.Forms.Throughput.Queries;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Throughput;

public class QuotaFacade : IQuotaFacade
{
    /// <summary>
    /// Static, so one value is shared by every instance. Each constructor call and each
    /// UpdateRequiresThroughput call recompute it from the current license.
    /// </summary>
    private static bool _requiresThroughput { get; set; }

    private readonly ILicenseManager _licenseManager;
    private readonly IMediator _mediator;

    private readonly ILogger _logger = Log.ForContext<QuotaFacade>();

    public QuotaFacade(ILicenseManager licenseManager, IMediator mediator)
    {
        _licenseManager = licenseManager;
        _mediator = mediator;

        UpdateRequiresThroughput();
    }

    public async Task<bool> CanProcess()
    {
        // Without a throughput requirement, every submission passes and no pools are queried.
        return !_requiresThroughput || await hasQuota();
    }
    
    private async Task<bool> hasQuota()
    {
        var hasQuota = (await getBestPool()).HasValue;
        if (!hasQuota)
        {
            // With overage, processing continues even when every active pool is used up or none
            // exists.
            if (_licenseManager.LicenseQuota.FormsQuotaOverageAllowed)
            {
                _logger.Debug("No available pool to consume quota from with overage");
                return true;
            }

            _logger.Warning("No available pool to consume quota from");
            return false;
        }

        return hasQuota;
    }

    private async Task<Guid?> getCurrentPool()
    {
        // Unlike getBestPool, this ignores used quota, so it can return a full pool. Active pools
        // all share one expiry, so the stable OrderBy keeps the query's order.
        var pools = (await ActivePools()).OrderBy(p => p.Expiry);

        return pools.FirstOrDefault()?.Id;
    }

    private bool requireThroughput()
    {
        var formsLicense =
            _licenseManager?.License?.LicensedModules?.FirstOrDefault(module => module.Name == "DFA");
        if (formsLicense is not { Enabled: true })
        {
            return false;
        }
        
        var quotaOption = formsLicense.Options.FirstOrDefault(option => option.Name == "Quota");
        if (quotaOption is null)
        {
            return false;
        }

        // Example: "250" gives true, while "0" or a non-numeric value gives false.
        return int.TryParse(quotaOption.Value, out var quota) && quota != 0;
    }

    public async Task<bool> CountQuota(Guid submissionId, string pageId, CancellationToken cancellationToken)
    {
        // A false result means nothing was recorded.
        if (!_requiresThroughput) return false;

        var poolId = await getBestPool();
        if (!poolId.HasValue)
        {
            if (_licenseManager.LicenseQuota.FormsQuotaOverageAllowed)
            {
                // With overage, the entry goes to an active pool even if that pool is already
                // full.
                var formsCurrentPool = await getCurrentPool();
                if (!formsCurrentPool.HasValue)
                {
                    return false;
                }

                poolId = formsCurrentPool;
            }
            else
            {
                _logger.Warning("No available pool to consume quota from");
                return false;
            }
        }
        
        // The submission id travels as the command's ProcessorId.
        await _mediator.Send(new RecordEntryCommand(submissionId, poolId.Value, pageId), cancellationToken);
        
        return true;
    }

    private async Task<Guid?> getBestPool()
    {
        var pools = (await ActivePools())
           .Where(notExceededQuota)
           .OrderBy(p => p.Expiry);

        return pools.FirstOrDefault()?.Id;
    }

    public async Task<IEnumerable<IPoolSummary>> ActivePools()
    {
        var pools = await _mediator.Send(new GetPoolsQuery());

        return pools.Where(isActive);
    }
    
    public async Task<IEnumerable<IPoolSummary>> ExpiredPools()
    {
        var pools = await _mediator.Send(new GetPoolsQuery());

        // Any pool whose expiry differs from the license quota expiry counts here, whatever its
        // date.
        return pools.Where(summary => !isActive(summary));
    }

    /// <summary>
    /// When LicenseQuota is null, each expiry is compared with null, so no pool counts as active.
    /// </summary>
    private bool isActive(IPoolSummary summary) 
        => summary.Expiry == _licenseManager.LicenseQuota?.FormsQuotaExpiry;

    /// <summary>
    /// Example: UsedQuota 500 with TotalQuota 500 is excluded, and a pool with TotalQuota 0 is
    /// never chosen.
    /// </summary>
    private static bool notExceededQuota(IPoolSummary summary) => summary.UsedQuota < summary.TotalQuota;

    public void UpdateRequiresThroughput()
    {
        _requiresThroughput = requireThroughput();
    }
}
