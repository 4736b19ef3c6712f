/*
 * Declares the capture entry points: storing a named data stream from a device as a file for a
 * user, checking whether a device may capture, refreshing pools from license quotas, and recording
 * captures.
 */
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Capture;

public interface ICaptureFacade
{
    Task<IFile> Capture(DeviceId device, string name, Stream data, string username, IMetadataCollection? metadata = null);
    Task<bool> CanCapture(DeviceId device);
    Task UpdatePools(Licensing.License license, ILicenseQuota licenseQuotaInfo, CancellationToken cancellationToken);
    Task RecordCapture(DeviceId device, string username);
    void UpdateRequiresThroughput();
}
