/*
 * Contract for syncing throughput pools with a license's forms quota settings; PoolUpdater
 * implements it.
 */
using PriraTor.WebApps.Licensing;
using PriraTor.WebApps.License;

namespace PriraTor.WebApps.Forms.Throughput;

public interface IPoolUpdater
{
    Task Update(Licensing.License? license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken);
}
