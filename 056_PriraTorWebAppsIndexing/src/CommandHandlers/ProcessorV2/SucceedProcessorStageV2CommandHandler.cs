namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

using System;
using System.Threading;
using System.Threading.Tasks;
using Domain.Aggregates.ProcessorV2;
using Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.History;
using MediatR;

/// <summary>
/// Records the outcome of the current job of a ProcessorV2 stage and commits it. Every guard below
/// throws before any change, so a stale or mismatched request leaves the aggregate untouched.
/// </summary>
public class SucceedProcessorStageV2CommandHandler : IRequestHandler<SucceedProcessorStageV2Command>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IFileStorageRepository _fileStorage;

    public SucceedProcessorStageV2CommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// With the file store, a Delete result also records the deletion in the item's file history.
    /// </summary>
    public SucceedProcessorStageV2CommandHandler(IRepository<IDomainEvent> repository, IFileStorageRepository fileStorage)
        : this(repository)
    {
        _fileStorage = fileStorage;
    }

    public async Task Handle(SucceedProcessorStageV2Command request, CancellationToken cancellationToken)
    {
        var processor = _repository.Get<ProcessorV2>(request.ProcessorId);

        if (processor == null)
        {
            throw new InvalidOperationException($"Failed to find processor {request.ProcessorId}");
        }

        // The request must name the stage the processor is on now; a request for an earlier or
        // later stage is rejected.
        if (processor.CurrentStage == null || processor.CurrentStage.StageId != request.StageId)
        {
            throw new InvalidOperationException("Requested start is not the current stage");
        }

        if (!processor.CurrentStage.IsRunning)
        {
            throw new InvalidOperationException($"Stage {request.StageId} is not queued");
        }

        // Only the stage's current job may report; a result from a replaced job is refused by id.
        if (processor.CurrentStage.CurrentJob == null ||
            processor.CurrentStage.CurrentJob.JobId != request.JobId)
        {
            throw new InvalidOperationException($"Stage {request.StageId} job {request.JobId} not found");
        }

        if (processor.CurrentStage.CurrentJob.Status != JobStatus.Running)
        {
            throw new InvalidOperationException($"Stage {request.StageId} job {request.JobId} is not running");
        }

        // QuitInstance is recorded as a success with the next-stage argument forced to true, while
        // Succeeded and Skip pass the result's own NextStage.
        switch (request.Result.Status)
        {
            case ResultStatus.Failed:
                processor.FailStage(request.StageId, request.JobId);
                break;
            case ResultStatus.QuitInstance:
                processor.SucceedStage(request.StageId, request.JobId, true, request.Result.Metadata, request.Result.StageName);
                break;
            // Delete ends the processor as QuitInstance does: the item leaves its queue as an indexed
            // item does, its stored file marked for deletion (or removed where recycling is off), and a
            // NextStage is not followed.
            case ResultStatus.Delete:
                processor.SucceedStage(request.StageId, request.JobId, true, request.Result.Metadata, request.Result.StageName);
                break;
            case ResultStatus.Continue:
            case ResultStatus.Succeeded:
                processor.SucceedStage(request.StageId, request.JobId, request.Result.NextStage, request.Result.Metadata, request.Result.StageName);
                break;
            case ResultStatus.Skip:
                processor.SkipStage(request.StageId, request.JobId, request.Result.NextStage);
                break;
            // Any result status not listed here throws, and nothing is committed.
            default:
                throw new ArgumentOutOfRangeException();
        }

        await _repository.UnitOfWork.Commit(cancellationToken);

        // The deletion is written to the file's history once the processor's end is committed, as
        // the older processor's delete action did, by the user who ran the action.
        if (request.Result.Status == ResultStatus.Delete && _fileStorage != null)
        {
            var item = _repository.GetNoTracking<Domain.Item.Item>(processor.ItemId);
            _fileStorage.Get(item.FileId).History.Add(new DeletedEvent(processor.UserId));
            await _fileStorage.Commit();
        }
    }
}
