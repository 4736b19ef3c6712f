/*
 * Contract for bringing stored quota pools in line with a license and its quota information.
 */
using PriraTor.WebApps.License;
using LicensingLicense = PriraTor.WebApps.Licensing.License;

namespace PriraTor.WebApps.AppCredit.Throughput;

public interface IPoolUpdater
{
    Task Update(LicensingLicense license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken);
}
