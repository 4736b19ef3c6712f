/*
 * Creates and stores a new pool from an OpenPoolCommand and returns the generated pool Id.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Serilog.Context;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands.Handlers;

public class OpenPoolCommandHandler : IRequestHandler<OpenPoolCommand, Guid>
{
    private readonly IQuotaRepository _repository;
    private readonly ILogger _logger;

    public OpenPoolCommandHandler(IQuotaRepository repository, ILogger<OpenPoolCommandHandler> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    public async Task<Guid> Handle(OpenPoolCommand request, CancellationToken cancellationToken)
    {
        // Zero passes this check; only negative quotas are rejected, before any pool is created.
        if (request.Quota < 0)
        {
            throw new InvalidOperationException("Quota must be a positive value");
        }
        _logger.LogDebug("Creating new pool.");
        // Pool.Create assigns a fresh Guid, which is the value returned once CreatePool completes.
        var pool = Pool.Create(request.Expiry, request.Quota);
        await _repository.CreatePool(pool);
        
        return pool.Id;
    }
}
