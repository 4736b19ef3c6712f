/*
 * List of capture pools, with a flag for whether expired pools are included.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;

public class CapturePools
{
    public bool IncludesExpired { get; set; }
    public CapturePool[] Pools { get; set; }
}
