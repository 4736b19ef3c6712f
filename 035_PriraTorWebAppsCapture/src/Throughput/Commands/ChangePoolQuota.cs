/*
 * MediatR command that changes a throughput pool's quota. The handler loads the pool by id,
 * applies the new quota on the domain object and writes it back through the repository, in that
 * order.
 */
using PriraTor.WebApps.Capture.Throughput.Domain;
using MediatR;

namespace PriraTor.WebApps.Capture.Throughput.Commands;

public static class ChangePoolQuota
{
    public class Command(PoolId pool, long quota) : IRequest
    {
        public PoolId Pool { get; } = pool;
        public long Quota { get; } = quota;
    }

    public class Handler(IThroughputRepository repository) : IRequestHandler<Command>
    {
        public async Task Handle(Command command, CancellationToken cancellationToken)
        {
            var pool = await repository.Get(command.Pool);

            // An unknown pool id raises an error rather than being ignored, so the quota change is
            // never silently lost.
            if (pool is null) throw new InvalidOperationException($"Pool {command.Pool} could not be found");

            pool.UpdateQuota(command.Quota);
            await repository.Update(pool);
        }
    }
}
