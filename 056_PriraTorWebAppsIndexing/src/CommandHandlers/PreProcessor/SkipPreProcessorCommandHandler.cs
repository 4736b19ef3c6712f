/*
 * Skips a preprocessor by id: the aggregate is loaded, its Skip method is called, and the change
 * is committed.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using MediatR;

public class SkipPreProcessorCommandHandler : IRequestHandler<SkipPreProcessorCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public SkipPreProcessorCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(SkipPreProcessorCommand request, CancellationToken cancellationToken)
    {
        var preProcessor = _repository.Get<Domain.PreProcessor.PreProcessor>(request.ProcessorId);

        if (preProcessor == null)
        {
            // The message carries the requested id, so the failed lookup can be traced to its
            // processor.
            throw new InvalidOperationException($"Unable to find PreProcessor with id {request.ProcessorId}");
        }

        preProcessor.Skip();
        // The changes made by Skip are saved by this commit.
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
