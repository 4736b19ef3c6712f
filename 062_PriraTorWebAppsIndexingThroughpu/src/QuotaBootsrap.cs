/*
 * At startup, takes the license and its quota from the license manager, passes both to the pool
 * updater and waits for that update to finish.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.License;
using Throughput = PriraTor.WebApps.Indexing.Throughput;

namespace PriraTor.WebApps.Indexing.Throughput
{
    public class QuotaBootsrap : Throughput.IQuotaBootstrap
    {
        private readonly Throughput.IPoolUpdater _updater;
        private readonly ILicenseManager _licenseManager;

        public QuotaBootsrap(Throughput.IPoolUpdater updater, ILicenseManager licenseManager)
        {
            _updater = updater;
            _licenseManager = licenseManager;
        }

        public async Task Bootstrap(CancellationToken cancellationToken)
        {
            // Both properties are read when Bootstrap runs, so the update uses what the license
            // manager holds at that moment.
            await _updater.Update(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);
        }
    }
}
