/*
 * Loads the pool by id, applies the new quota through Pool.ChangeQuota, then saves the pool back
 * through the repository's Update.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Commands.Handlers;

public class ChangePoolQuotaCommandHandler(IThroughputRepository repository) 
    : IRequestHandler<ChangePoolQuotaCommand>
{
    private readonly IThroughputRepository _repository = repository;

    public async Task Handle(ChangePoolQuotaCommand request, CancellationToken cancellationToken)
    {
        var pool = await _repository.GetById((Id<Pool>)request.PoolId);

        // A missing pool throws instead of creating a new pool.
        if (pool is null)
        {
            throw new InvalidOperationException("Pool not found");
        }
        
        // A negative quota throws here, before anything is written.
        pool.ChangeQuota(request.Quota);
        
        await _repository.Update(pool);
    }
}
