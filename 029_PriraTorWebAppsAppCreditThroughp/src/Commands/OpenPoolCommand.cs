/*
 * Request to create a pool with a quota and expiry; the handler replies with the new pool's Id.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands;

public class OpenPoolCommand(Guid licenseId, int quota, DateTime expiry) : IRequest<Guid>
{
    public Guid LicenseId { get; } = licenseId;
    public int Quota { get; } = quota;
    public DateTime Expiry { get; } = expiry;
}
