/*
 * One capture pool with its expiry time, an expired flag, and its quota and used amounts stored as
 * longs.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;

public class CapturePool
{
    public Guid Id { get; set; }
    public DateTimeOffset Expiry { get; set; }
    public bool Expired { get; set; }
    public long Quota { get; set; }
    public long Used { get; set; }
}
