/*
 * Marks a processor aggregate as failed and commits. A failed lookup or a false CanFault throws
 * InvalidOperationException, so Fail is called only on a processor that reports it can fault, and
 * nothing is committed in either error case.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class FailProcessorV2CommandHandler : IRequestHandler<FailProcessorV2Command>
{
    private readonly IRepository<IDomainEvent> _repository;

    public FailProcessorV2CommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(FailProcessorV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);
        if (processor == null)
        {
            throw new InvalidOperationException($"Processor {request.ProcessorId} could not be found");
        }

        // The state rules behind CanFault live on the aggregate; this handler turns a refusal into
        // an exception for the caller.
        if (!processor.CanFault)
        {
            throw new InvalidOperationException("Processor is not in a faultable state");
        }

        processor.Fail();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
