/*
 * Contract for listing, finding, registering and revoking capture devices by id, serial and
 * optional type.
 */
namespace PriraTor.WebApps.Capture.Devices;

public interface ICaptureDevicesService
{
    Task<bool> TryRevoke(DeviceId device);
    Task<IEnumerable<IDevice>> GetAll(string? deviceType = null);
    Task<IDevice?> Get(DeviceId id);
    Task<IDevice?> Register(string serial, string? deviceType = null);
    Task<IDevice?> ForSerial(string serial,string? deviceType = null);
}
