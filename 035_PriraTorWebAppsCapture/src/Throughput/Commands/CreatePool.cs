/*
 * MediatR command that builds a new throughput pool for a license with a quota and expiry,
 * persists it, and returns its id so later quota or capture commands can refer to it.
 */
using PriraTor.WebApps.Capture.Throughput.Domain;
using MediatR;

namespace PriraTor.WebApps.Capture.Throughput.Commands;

public static class CreatePool
{
    public class Command(Guid license, long quota, DateTime expiry) : IRequest<PoolId>
    {
        public Guid License { get; } = license;
        public long Quota { get; } = quota;
        public DateTime Expiry { get; } = expiry;
    }

    public class Handler(IThroughputRepository repository) : IRequestHandler<Command, PoolId>
    {
        public async Task<PoolId> Handle(Command command, CancellationToken cancellationToken)
        {
            var pool = Domain.Pool.Create(command.License, command.Quota, command.Expiry);

            await repository.Create(pool);

            // The id comes from the domain object built by Pool.Create, not from the repository.
            return pool.Id;
        }
    }
}
