/*
 * Loads the pool, applies the new quota through Pool.UpdateQuota and saves it.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands.Handlers;

public class ChangePoolQuotaCommandHandler(IQuotaRepository repository) : IRequestHandler<ChangePoolQuotaCommand>
{
    public async Task Handle(ChangePoolQuotaCommand request, CancellationToken cancellationToken)
    {
        var pool = await repository.GetPool(request.PoolId);
        // A missing pool throws instead of being created; a negative quota throws inside
        // UpdateQuota before anything is saved.
        if (pool == null)
        {
            throw new InvalidOperationException("Pool not found");
        }
        pool.UpdateQuota(request.Quota);
        await repository.UpdatePool(pool);
    }
}
