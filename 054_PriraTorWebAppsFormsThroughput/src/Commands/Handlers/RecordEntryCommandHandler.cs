/*
 * Builds a one-unit quota entry for the given pool, submission and page, stores it, and commits
 * the repository's unit of work before returning the new entry's id.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Commands.Handlers;

public class RecordEntryCommandHandler(IThroughputRepository repository) 
    : IRequestHandler<RecordEntryCommand, Id<QuotaEntry>>
{
    private readonly IThroughputRepository _repository = repository;

    public async Task<Id<QuotaEntry>> Handle(RecordEntryCommand request, CancellationToken cancellationToken)
    {
        // The command's ProcessorId is stored as the entry's SubmissionId.
        var entry = QuotaEntry.CreateEntryForPool((Id<Pool>)request.PoolId, request.ProcessorId, request.PageId);

        await _repository.Create(entry);
        await _repository.UnitOfWork.Commit();

        return entry.Id;
    }
}
