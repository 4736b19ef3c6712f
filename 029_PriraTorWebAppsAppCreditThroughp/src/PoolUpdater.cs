/*
 * Reconciles the stored pool for the current license period with the license's AppCredits quota.
 * It reads the module's Quota option and stops when the module is missing, disabled or unlimited
 * (quota zero). It then looks for a pool whose expiry equals the license quota expiry. A matching
 * pool with a different total gets a ChangePoolQuotaCommand; with no match, an OpenPoolCommand
 * creates one, and all writes go through the mediator.
 */
using PriraTor.WebApps.AppCredit.Throughput.Commands;
using PriraTor.WebApps.AppCredit.Throughput.Queries;
using Microsoft.Extensions.Logging;
using MediatR;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;
using LicensingLicense = PriraTor.WebApps.Licensing.License;

namespace PriraTor.WebApps.AppCredit.Throughput;

public class PoolUpdater : IPoolUpdater
{
    private readonly ILogger _logger;
    private readonly IMediator _mediator;

    public PoolUpdater(IMediator mediator, ILogger<PoolUpdater> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }
    
    public async Task Update(LicensingLicense license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken)
    {
        if (license == null)
        {
            _logger.LogWarning("Empty, or no license provided. Skipping pool updates");
            return;
        }
        
        var appCredits = license.LicensedModules.FirstOrDefault(module => module.Name == "AppCredits");
        if (appCredits == null)
        {
            _logger.LogDebug("No App Credits found, Not updating pools");
            return;
        }

        if (!appCredits.Enabled)
        {
            _logger.LogDebug("App credits is disabled. Not updating pools");
            return;
        }

        // A missing option counts as zero; a non-numeric value makes int.Parse throw a
        // FormatException.
        var quotaAsString = appCredits.Options.Find(option => option.Name == "Quota")?.Value;
        int licenseQuota;
        if (quotaAsString == null)
        {
            _logger.LogDebug("No quota value set. Assuming zero (unlimited)");
            licenseQuota = 0;
        }
        else
        {
            licenseQuota = int.Parse(quotaAsString);
        }

        if (licenseQuota == 0)
        {
            _logger.LogInformation("App Credit is unlimited. Not using pool management");
            return;
        }

        // Matches by exact expiry, the same rule the facade uses for active pools, so pools from
        // earlier periods are left untouched.
        var pool = (await _mediator.Send(new GetPoolsQuery(), cancellationToken))
            .FirstOrDefault(p => p.Expiry == licenseQuotaInfo.AppCreditQuotaExpiry);

        if (pool != null && appCredits.Enabled)
        {
            // An equal total means nothing to do, so repeated calls with the same license send no
            // commands.
            if (pool.TotalQuota == licenseQuota)
            {
                return;
            }
            
            // pool needs updating
            await _mediator.Send(new ChangePoolQuotaCommand(pool.Id, licenseQuota), cancellationToken);
            return;
        }

        // new Guid throws if license.Id is not a valid Guid string, and a null quota expiry throws
        // at .Value; a negative quota is rejected by the handler.
        await _mediator.Send(new OpenPoolCommand(new Guid(license.Id), licenseQuota, licenseQuotaInfo.AppCreditQuotaExpiry!.Value), cancellationToken);
    }
}
