/*
 * Tracks how many bytes each instance has recently received and ranks instances by that load.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public interface IPriraTorServerUsageService
{

    long GetInstanceFileSizeCount(Guid instanceId);
    long AddFileSizeToInstance(Guid instanceId, long value);

    IEnumerable<Guid> OrderInstancesByFileSize(IEnumerable<Guid> instances);
}
