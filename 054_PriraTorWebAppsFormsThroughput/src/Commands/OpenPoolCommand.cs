/*
 * Immutable MediatR request to open a pool with a quota and an expiry. Its handler returns the new
 * pool's typed id.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Commands;

public class OpenPoolCommand : IRequest<Id<Pool>>
{
    public Guid LicenseId { get; }
    public int Quota { get; }
    /// <summary>
    /// PoolUpdater fills this with the license quota expiry, which later decides which pools count
    /// as active.
    /// </summary>
    public DateTime Expiry { get; }

    public OpenPoolCommand(Guid licenseId, int quota, DateTime expiry)
    {
        LicenseId = licenseId;
        Quota = quota;
        Expiry = expiry;
    }
}
