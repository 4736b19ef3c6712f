using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.FileManagement;

namespace PriraTor.WebApps.Capture.Throughput.Domain;
public class Capture
{
    /// <summary>
    /// Parameterless construction leaves Id unset; only Create assigns a fresh CaptureId.
    /// </summary>
    public CaptureId Id { get; internal set; }

    /// <summary>
    /// Throughput quota the capture counts against
    /// </summary>
    public PoolId Pool { get; internal set; }

    /// <summary>
    /// User responsible for the capture.
    /// </summary>
    public string User { get; internal set; }

    /// <summary>
    /// Device that performed the capture.
    /// </summary>
    public DeviceId Device { get; internal set; }

    /// <summary>
    /// Files associated with the capture.
    /// </summary>
    public FileId File { get; internal set; }

    /// <summary>
    /// The "units" associated with the capture.
    /// </summary>
    public int Units { get; internal set; }

    /// <summary>
    /// Timestamp for the capture event
    /// </summary>
    public DateTimeOffset Timestamp { get; internal set; }

    public Capture()
    {
    }
    /// <summary>
    /// Private so every new capture goes through Create and gets an Id and timestamp.
    /// </summary>
    private Capture(PoolId pool, string user, DeviceId device, FileId file, int units)
    {
        Id = CaptureId.Create();

        Pool = pool;
        User = user;
        Device = device;
        File = file;
        Units = units;
        // Stamped in UTC at creation, so the time reflects when the object was built, not when the
        // scan ran.
        Timestamp = DateTimeOffset.UtcNow;
    }

    /// <summary>
    /// Units defaults to 1, so a call with no count records one unit; the value is not checked for
    /// zero or negative.
    /// </summary>
    public static Capture Create(PoolId pool, string user, DeviceId device, FileId file, int units = 1) => new Capture(pool, user, device, file, units);
}
