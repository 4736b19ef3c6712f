/*
 * Turns a RecordEntryCommand into a timestamped QuotaEntry, stores it, calls Commit and returns
 * the entry's new Id.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands.Handlers;

public class RecordEntryCommandHandler(IQuotaRepository repository) : IRequestHandler<RecordEntryCommand, Guid>
{
    public async Task<Guid> Handle(RecordEntryCommand request, CancellationToken cancellationToken)
    {
        // The argument order differs from the command's: pageId comes before the credit count.
        var entry = QuotaEntry.CaptureForPool(request.PoolId, request.EntityId, request.Entity, request.PageId, request.CreditCount);
        await repository.CreateQuotaEntry(entry);
        await repository.Commit();
        return entry.Id;
    }
}
