/*
 * Checks the requested quota, creates a pool with a fresh random id, and stores it through the
 * repository. It returns that id to the sender, which PoolUpdater reaches via MediatR.
 */
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Throughput.Commands.Handlers;

public class OpenPoolCommandHandler(IThroughputRepository repository) 
    : IRequestHandler<OpenPoolCommand, Id<Pool>>
{
    private readonly IThroughputRepository _repository = repository;
    private readonly ILogger _logger = Log.ForContext<OpenPoolCommandHandler>();

    public async Task<Id<Pool>> Handle(OpenPoolCommand request, CancellationToken cancellationToken)
    {
        // Zero passes this check; only a negative quota is rejected.
        if (request.Quota < 0)
        {
            throw new InvalidOperationException("Quota must be a positive value");
        }

        _logger.Debug("Creating new pool.");
        // Pool.CreatePool does not check the quota itself, so on this path the check above is the
        // only guard.
        var pool = Pool.CreatePool(request.Expiry, request.Quota);

        await _repository.Create(pool);

        return pool.Id;
    }
}
