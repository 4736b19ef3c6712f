/*
 * Marks an existing processor aggregate as failed by calling Failed(true) and commits that change
 * through the repository's unit of work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Processor;

public class FailProcessorCommandHandler : IRequestHandler<FailProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public FailProcessorCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(FailProcessorCommand request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Processor.Processor>(request.ProcessorId);
        // A missing processor stops the command with an exception carrying its id, before anything
        // is committed.
        if (processor == null)
            throw new InvalidOperationException($"Failed to find processor {request.ProcessorId}");
        
        processor.Failed(true);
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
