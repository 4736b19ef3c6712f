/*
 * A MediatR request naming device GUIDs, answered with pairs of GUID and optional last-capture
 * timestamp.
 */
using MediatR;

namespace PriraTor.WebApps.Capture.Throughput.Queries;

public class LastCaptureActivityForDeviceQuery : IRequest<IEnumerable<KeyValuePair<Guid, DateTimeOffset?>>>
{
    public Guid[] Devices { get; }
    /// <summary>
    /// With no arguments, Devices is an empty array.
    /// </summary>
    public LastCaptureActivityForDeviceQuery(params Guid[] devices)
    {
        Devices = devices;
    }
}
