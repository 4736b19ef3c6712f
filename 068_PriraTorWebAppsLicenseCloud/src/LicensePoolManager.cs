/*
 * Pushes the licence manager's current licence and quota to each pool owner, then has each quota
 * facade recompute whether throughput is required. UpdatePools gives the same License and
 * LicenseQuota first to the capture facade, then to the indexing, forms and app-credit pool
 * updaters, awaiting each in turn. UpdateRequiresThroughtput calls UpdateRequiresThroughput on the
 * indexing, forms, app-credit and capture facades. LicenseCloudService calls UpdatePools before
 * UpdateRequiresThroughtput, so the throughput flags are computed against pools that already match
 * the new licence.
 */
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Forms.Throughput;
using PriraTor.WebApps.Indexing.Throughput;

namespace PriraTor.WebApps.License.Cloud
{
    public class LicensePoolManager : ILicensePoolManager
    {
        public LicensePoolManager(ILicenseManager licenseManager, ICaptureFacade captureFacade, PriraTor.WebApps.Indexing.Throughput.IPoolUpdater indexingPoolUpdater, PriraTor.WebApps.Forms.Throughput.IPoolUpdater formsPoolUpdater, PriraTor.WebApps.AppCredit.Throughput.IPoolUpdater appCreditUpdater, PriraTor.WebApps.Indexing.Throughput.IQuotaFacade indexingQuotaFacade, PriraTor.WebApps.Forms.Throughput.IQuotaFacade formsQuotaFacade, PriraTor.WebApps.AppCredit.Throughput.IAppCreditQuotaFacade appCreditQuotaFacade)
        {
            _licenseManager = licenseManager;
            _captureFacade = captureFacade;
            _indexingPoolUpdater = indexingPoolUpdater;
            _formsPoolUpdater = formsPoolUpdater;
            _appCreditUpdater = appCreditUpdater;
            _indexingQuotaFacade = indexingQuotaFacade;
            _formsQuotaFacade = formsQuotaFacade;
            _appCreditQuotaFacade = appCreditQuotaFacade;
        }
        
        /// <summary>
        /// The updaters run one after another. If one throws, the ones after it are not called and
        /// the pools may match the new licence only in part.
        /// </summary>
        public async Task UpdatePools(CancellationToken cancellationToken = default)
        {
            await _captureFacade.UpdatePools(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);

            await _indexingPoolUpdater.Update(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);
            await _formsPoolUpdater.Update(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);
            await _appCreditUpdater.Update(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);
        }

        /// <summary>
        /// Contains no await, so it runs all four calls synchronously and returns a completed task.
        /// </summary>
        public async Task UpdateRequiresThroughtput()
        {

            _indexingQuotaFacade.UpdateRequiresThroughput();
            _formsQuotaFacade.UpdateRequiresThroughput();
            _appCreditQuotaFacade.UpdateRequiresThroughput();
            _captureFacade.UpdateRequiresThroughput();
            
        }

        private readonly ILicenseManager _licenseManager;

        private readonly ICaptureFacade _captureFacade;

        private readonly PriraTor.WebApps.Indexing.Throughput.IPoolUpdater _indexingPoolUpdater;

        private readonly PriraTor.WebApps.Forms.Throughput.IPoolUpdater _formsPoolUpdater;

        private readonly PriraTor.WebApps.AppCredit.Throughput.IPoolUpdater _appCreditUpdater;
        
        private readonly PriraTor.WebApps.Indexing.Throughput.IQuotaFacade _indexingQuotaFacade;

        private readonly PriraTor.WebApps.Forms.Throughput.IQuotaFacade _formsQuotaFacade;

        private readonly IAppCreditQuotaFacade _appCreditQuotaFacade;
    }
}
