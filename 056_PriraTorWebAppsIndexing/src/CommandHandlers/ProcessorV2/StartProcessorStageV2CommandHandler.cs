/*
 * Starts the processor's current stage when it is queued and returns the job id produced by
 * StartStage. The request must name the processor's current stage and that stage must be queued.
 * Otherwise an InvalidOperationException is thrown and nothing is committed.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class StartProcessorStageV2CommandHandler: IRequestHandler<StartProcessorStageV2Command, Guid>
{
    private IRepository<IDomainEvent> _repository;

    public StartProcessorStageV2CommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task<Guid> Handle(StartProcessorStageV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);
        if (processor == null)
        {
            throw new InvalidOperationException($"Failed to find processor {request.ProcessorId}");
        }

        // The null check runs first, so StageId is read only when a current stage exists.
        if (processor.CurrentStage == null || processor.CurrentStage.StageId != request.StageId)
        {
            throw new InvalidOperationException("Requested start is not the current stage");
        }

        if (!processor.CurrentStage.IsQueued)
        {
            throw new InvalidOperationException($"Stage {request.StageId} is not queued");
        }

        var jobId = processor.StartStage(request.StageId);
        await _repository.UnitOfWork.Commit(cancellationToken);

        // The job id reaches the caller only after the commit succeeds.
        return jobId;
    }
}
