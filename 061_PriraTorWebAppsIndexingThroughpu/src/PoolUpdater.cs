/*
 * Reconciles stored pools with the license. It stops early when there is no license, the "RIA"
 * module is absent or disabled, or the quota is zero. Otherwise it looks for a pool whose expiry
 * matches the license quota expiry. If it finds one, it changes that pool's quota when it differs.
 * If it finds none, it opens a new pool. All reads and writes go through MediatR requests.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;
using PriraTor.WebApps.Indexing.Throughput.Commands;
using PriraTor.WebApps.Indexing.Throughput.Queries;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public class PoolUpdater
		: IPoolUpdater
	{
		private readonly ILogger _logger;
		private readonly IMediator _mediator;

		public PoolUpdater(IMediator mediator, ILogger<PoolUpdater> logger)
		{
			_mediator = mediator;
			_logger = logger;
		}

		public async Task Update(Licensing.License license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken)
		{
			if (license == null)
			{
				_logger.LogWarning("Empty, or no license provided. Skipping pool updates");
				return;
			}

			// The indexing module is looked up by the fixed name "RIA"; any other module name is
			// ignored.
			var indexingLicense = license.LicensedModules.FirstOrDefault(module => module.Name == "RIA");

			if (indexingLicense == null)
			{
				_logger.LogDebug("Capture license could not be found. Not updating pools");
				return;
			}

			if (!indexingLicense.Enabled)
			{
				_logger.LogDebug("Indexing license is disabled. Not updating pools");
				return;
			}

			// Find returns null when no "Quota" option exists, and the null-conditional then makes
			// quotaOption null instead of throwing.
			var quotaOption = indexingLicense.Options.Find(option => option.Name == "Quota")?.Value;
			int licenseQuota;

			if (quotaOption == null)
			{
				_logger.LogDebug("No quota value set. Assuming zero (unlimited)");
				licenseQuota = 0;
			}
			else
			{
				// int.Parse throws FormatException for a non-numeric value, so Update fails rather
				// than defaulting.
				licenseQuota = int.Parse(quotaOption);
			}

			// Zero, whether explicit or from a missing option, means unlimited, and no pool is
			// created or changed.
			if (licenseQuota == 0)
			{
				_logger.LogInformation("Indexing Quota is unlimited. Not using pool management");
				return;
			}

			var pools = await _mediator.Send(new GetPoolsQuery(), cancellationToken);

			// A pool is matched by exact expiry equality; if none matches, control falls through
			// to creating a pool, which dereferences IndexingQuotaExpiry and throws if it is null.
			var current = pools.FirstOrDefault(p => p.Expiry == licenseQuotaInfo.IndexingQuotaExpiry);

			//Update the pool if quota has changed
			if (current != null && indexingLicense.Enabled)
			{
				// With equal quotas nothing is sent. For example, a pool with TotalQuota 500 and a
				// license quota of 500 is left as it is.
				if (current.TotalQuota == licenseQuota)
				{
					return;
				}

				// The return keeps an existing matching pool from also triggering the creation
				// below.
				await _mediator.Send(new ChangePoolQuotaCommand(current.Id, licenseQuota), cancellationToken);
				return;
			}
			
			//We don't have a pool associated with the current license, so create one.
			await _mediator.Send(
				new OpenPoolCommand(
					new System.Guid(license.Id), licenseQuota, licenseQuotaInfo.IndexingQuotaExpiry!.Value),
				cancellationToken);
		}
	}
}
