/*
 * Contract for bringing the stored pools in line with a license and its quota details.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.Indexing.Throughput
{
	public interface IPoolUpdater
	{
		Task Update(Licensing.License license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken);
	}
}
