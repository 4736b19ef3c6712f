/*
 * Immutable MediatR request that sets a new quota on an existing pool, identified by its Guid. The
 * request returns no value.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Commands;

public class ChangePoolQuotaCommand : IRequest
{
    public Guid PoolId { get; }
    public int Quota { get; }

    public ChangePoolQuotaCommand(Guid poolId, int quota)
    {
        PoolId = poolId;
        Quota = quota;
    }
}
