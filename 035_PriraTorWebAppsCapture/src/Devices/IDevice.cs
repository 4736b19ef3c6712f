/*
 * Read-only view of a capture device: identity, serial, type, registration instant and status
 * flags.
 */
using NodaTime;

namespace PriraTor.WebApps.Capture.Devices;

public interface IDevice
{
    DeviceId Id { get; }
    string Serial { get; }
    Instant Registered { get; }
    
    bool Inactive { get; }
    
    bool Blocked { get; }
    
    string Type { get; }
}
