/*
 * Handles a quota change by loading the pool, changing its quota and saving it back, all through
 * IQuotaRepository. A missing pool makes the call throw instead of being silently skipped.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands.Handlers
{
	public class ChangePoolQuotaCommandHandler
		: IRequestHandler<ChangePoolQuotaCommand>
	{
		private readonly IQuotaRepository _repository;

		public ChangePoolQuotaCommandHandler(IQuotaRepository repository)
		{
			_repository = repository;
		}

		public async Task Handle(ChangePoolQuotaCommand request, CancellationToken cancellationToken)
		{
			var pool = await _repository.GetPool(request.PoolId);

			// GetPool can return null for an unknown id; throwing here stops UpdatePool from being
			// called with a null pool.
			if (pool == null)
			{
				throw new System.InvalidOperationException("Pool not found");
			}
			
			// UpdateQuota throws for a negative value, so a rejected quota also leaves the stored
			// pool unchanged.
			pool.UpdateQuota(request.Quota);

			await _repository.UpdatePool(pool);
		}
	}
}
