/*
 * Stops a preprocessor's current stage. If that stage has a running job, the stage is finished
 * with a QuitInstance result for that job; otherwise the whole preprocessor is cancelled. Either
 * way, the change is then committed.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;

public class CancelRunningStageCommandHandler : IRequestHandler<CancelRunningStageCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public CancelRunningStageCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public Task Handle(CancelRunningStageCommand request, CancellationToken cancellationToken)
    {
        var preProcessor = _repository.Get<PreProcessor>(request.ProcessorId);
        if (preProcessor == null)
        {
            throw new InvalidOperationException("PreProcessor could not be found");
        }

        // The current stage is found by matching each stage's Id to CurrentStage. First throws
        // when no stage matches.
        var stage = preProcessor.Stages.First(s => s.Id == preProcessor.CurrentStage);

        // Only a job whose status is Running is targeted, and the first such job is used.
        var job = stage?.Jobs.FirstOrDefault(j => j.Status == JobStatus.Running);
        if (job != null)
        {
            // NextStage is set to the stage being finished, and Split is set to false.
            // QuitInstance carries the stop.
            preProcessor.FinishStage(new PreProcessorJobResult
            {
                Status = JobResultStatus.QuitInstance,
                StageId = preProcessor.CurrentStage!.Value,
                JobId = job.Id,
                NextStage = preProcessor.CurrentStage,
                Split = false
            });
        }
        else
        {
            preProcessor.Cancel();
        }

        // The commit task is returned, so the handler completes only when the save completes.
        return _repository.UnitOfWork.Commit(cancellationToken);
    }
}
