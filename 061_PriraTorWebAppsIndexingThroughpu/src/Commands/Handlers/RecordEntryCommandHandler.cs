/*
 * Records one quota entry for a pool, processor and page. It then commits the repository and
 * returns the new entry's Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands.Handlers
{
	public class RecordEntryCommandHandler
		: IRequestHandler<RecordEntryCommand, Guid>
	{
		private readonly IQuotaRepository _repository;

		public RecordEntryCommandHandler(IQuotaRepository repository)
		{
			_repository = repository;
		}
		
		public async Task<Guid> Handle(RecordEntryCommand request, CancellationToken cancellationToken)
		{
			// The usage argument is left out, so the entry takes CaptureForPool's default of 1
			// unit.
			var entry = QuotaEntry.CaptureForPool(request.PoolId, request.ProcessorId, request.PageId);

			await _repository.CreateQuotaEntry(entry);
			// Commit runs only after CreateQuotaEntry has completed, so the entry is part of what
			// gets committed.
			await _repository.Commit();

			return entry.Id;
		}
	}
}
