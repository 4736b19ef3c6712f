/*
 * Brings the stored pools in line with the license's forms module. It reads the module's quota
 * option, then does one of three things: leaves the pools alone, changes the quota of the pool
 * whose expiry matches the license quota expiry, or opens a new pool. Every pool read and write is
 * a MediatR request, so the repository is reached only through their handlers.
 */
using PriraTor.WebApps.Forms.Throughput.Commands;
using PriraTor.WebApps.Forms.Throughput.Queries;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Throughput;

public class PoolUpdater(IMediator mediator) : IPoolUpdater
{
    private readonly IMediator _mediator = mediator;
    private readonly ILogger _logger = Log.ForContext<PoolUpdater>();

    public async Task Update(Licensing.License? license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken)
    {
        if (license is null)
        {
            _logger.Warning("Empty, or no license provided. Skipping pool updates");
            return;
        }
        
        // The forms module is the one named "DFA"; if it is absent or disabled, no pool is
        // touched.
        var formsLicense = license.LicensedModules.FirstOrDefault(module => module.Name == "DFA");
        if (formsLicense is null)
        {
            _logger.Debug("Capture license could not be found. Not updating pools");
            return;
        }

        if (!formsLicense.Enabled)
        {
            _logger.Debug("Indexing license is disabled. Not updating pools");
            return;
        }

        // A missing "Quota" option and an option with a null value both yield null here.
        var inputQuota = formsLicense.Options.Find(option => option.Name == "Quota")?.Value;
        int licenseQuota;
        if (inputQuota is null)
        {
            _logger.Debug("No quota value set. Assuming zero (unlimited)");
            licenseQuota = 0;
        }
        else
        {
            // A non-numeric value throws FormatException out of Update. A negative value gets
            // through and is later rejected by the pool command handlers.
            licenseQuota = int.Parse(inputQuota);
        }

        // Zero means unlimited, so no pool is created or changed.
        if (licenseQuota == 0)
        {
            _logger.Information("Indexing throughput is unlimited. Not using pool management");
            return;
        }
        

        var pools = await _mediator.Send(new GetPoolsQuery(), cancellationToken);
        // Example: with a license quota of 500 and a pool of matching expiry with TotalQuota 300,
        // a ChangePoolQuotaCommand(id, 500) is sent. If that pool's TotalQuota is already 500,
        // nothing is sent.
        var existingPool = pools.FirstOrDefault(p => p.Expiry == licenseQuotaInfo.FormsQuotaExpiry);

        if (existingPool is not null && formsLicense.Enabled)
        {
            if (existingPool.TotalQuota == licenseQuota)
            {
                return;
            }
            
            await _mediator.Send(new ChangePoolQuotaCommand(existingPool.Id, licenseQuota), cancellationToken);

            return;
        }
        
        // No pool has the license expiry here. FormsQuotaExpiry must have a value, or .Value
        // throws InvalidOperationException.
        await _mediator.Send(new OpenPoolCommand(
            new Guid(license.Id), 
            licenseQuota, licenseQuotaInfo.FormsQuotaExpiry!.Value), 
            cancellationToken);
    }
}
