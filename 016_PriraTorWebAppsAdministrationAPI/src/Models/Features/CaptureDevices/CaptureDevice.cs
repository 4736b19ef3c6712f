/*
 * One registered capture device, identified by id and serial, with an optional last-connected time
 * and type.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;

public class CaptureDevice
{
    public Guid Id { get; set; }
    public string Serial { get; set; }
    public DateTimeOffset? LastConnected { get; set; }
    public string? Type { get; set; }
}
