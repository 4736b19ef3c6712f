/*
 * Puts a processor back into processing through its Retry operation and commits. A processor that
 * cannot be found, or whose CanRetry is false, causes an InvalidOperationException, and nothing is
 * committed.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class RetryProcessorV2CommandHandler: IRequestHandler<RetryProcessorV2Command>
{
    private readonly IRepository<IDomainEvent> _repository;

    public RetryProcessorV2CommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }
    
    public async Task Handle(RetryProcessorV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);
        if (processor == null)
        {
            throw new InvalidOperationException($"Processor {request.ProcessorId} not found");
        }

        // CanRetry on the aggregate decides which states allow a retry; this handler only enforces
        // it.
        if (!processor.CanRetry)
        {
            throw new InvalidOperationException("Processor is not in retryable state");
        }

        processor.Retry();
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
