/*
 * Request to set an existing pool's total quota to a new value.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands;

public class ChangePoolQuotaCommand(Guid poolId, int quota) : IRequest
{
    public Guid PoolId { get; } = poolId;
    public int Quota { get; } = quota;
}
