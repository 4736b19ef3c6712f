/*
 * Loads a stored PreProcessor by id, passes it the finished stage's result and commits the
 * repository's unit of work. FinishStageCommand carries that id and result to the handler through
 * MediatR.
 */
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

internal class FinishStageCommandHandler : IRequestHandler<FinishStageCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;

    public FinishStageCommandHandler(IRepository<Common.Domain.IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(FinishStageCommand request, CancellationToken cancellationToken)
    {
        // An id with no stored processor throws here, before anything is changed or committed.
        var processor = _repository.Get<PreProcessor>(request.ProcessorId) ?? throw new InvalidOperationException("PreProcessor does not exist");
        processor.FinishStage(request.Result);
            
        // The commit runs only after FinishStage returns, so if FinishStage throws, nothing is
        // committed.
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}

internal class FinishStageCommand : IRequest
{
    public PreProcessorJobResult Result { get; }
        
    public Guid ProcessorId { get; }
        
    public FinishStageCommand(Guid processorId, PreProcessorJobResult result)
    {
        Result = result;
        ProcessorId = processorId;
    }
}
