/*
 * Capture device summary: an enabled flag, an optional limit, the registered count and the device
 * list.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;

public class CaptureDevices
{
    public bool Enabled { get; set; }
    public int? Limit { get; set; }
    public int Registered { get; set; }
    public CaptureDevice[] Devices { get; set; }
}
