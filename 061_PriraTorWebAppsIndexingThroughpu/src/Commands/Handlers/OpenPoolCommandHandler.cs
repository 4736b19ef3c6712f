/*
 * Creates a new pool from the expiry and quota carried by an OpenPoolCommand, stores it, and
 * returns the pool's generated Id to the sender. Validation happens before anything is logged or
 * written.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands.Handlers
{

	public class OpenPoolCommandHandler
		: IRequestHandler<OpenPoolCommand, Guid>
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
			// Only negative quotas are rejected here, so a quota of zero passes and creates a
			// pool.
			if (request.Quota < 0)
			{
				throw new InvalidOperationException("Quota must be a positive value");
			}
			
			_logger.LogDebug("Creating new pool.");
			
			// The Id is generated inside Pool.Create, which is why it can be returned after
			// CreatePool without reading it back.
			var pool = Pool.Create(request.Expiry, request.Quota);

			await _repository.CreatePool(pool);

			return pool.Id;
		}
	}
}
