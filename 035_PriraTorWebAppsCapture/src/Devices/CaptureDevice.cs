using NodaTime;

namespace PriraTor.WebApps.Capture.Devices;

/// <summary>
/// Scan server is one instance of the PriraTor HTTP APP server software.
/// </summary>
internal class CaptureDevice : IDevice
{
    /// <summary>
    /// Setters are internal so only code in this assembly can change a device's identity, flags or
    /// nickname.
    /// </summary>
    public DeviceId Id { get; internal set; }

    public string Serial { get; internal set; }

    public Instant Registered { get; internal set; }

    public bool Inactive { get; internal set; }

    public bool Blocked { get; internal set; }

    public string Nickname { get; internal set; }

    public string Type { get; internal set; }
}
