/*
 * Models one processing stage rebuilt from stage events, keeping a history of jobs, one per start.
 * StageStarted creates a new ProcessorJobV2 and forwards the event to it, and each outcome event
 * is forwarded to the newest job before the stage's own status changes, so the job list and the
 * stage status move together. StageRetried puts the stage back to Queued without touching the
 * jobs, so a retry adds a further job on its next start.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

namespace PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

public class ProcessorStageV2 : EntityBase
{
    private readonly List<ProcessorJobV2> _jobs = new();
    
    public ProcessorStageV2()
    {
        Handle<StageQueued>(e =>
        {
            StageId = e.StageId;
            Order = e.Order;
            Status = StageStatus.Queued;
        });
        
        Handle<StageStarted>(e =>
        {
            Status = StageStatus.Running;
            var job = new ProcessorJobV2();
            job.Route(e);
            _jobs.Add(job);
        });

        Handle<StageSuccessful>(e =>
        {
            // Last() throws when no job exists, so an outcome event needs an earlier StageStarted
            // for this stage.
            _jobs.Last().Route(e);
            Status = StageStatus.Successful;
            NextStage = e.NextStage;
            Indexed = e.Indexed;
        });
        
        Handle<StageSkipped>(e =>
        {
            _jobs.Last().Route(e);
            Status = StageStatus.Skipped;
            NextStage = e.NextStage;
            Indexed = false;
        });
        
        Handle<StageFailed>(e =>
        {
            _jobs.Last().Route(e);
            Status = StageStatus.Faulted;
        });
        
        Handle<StageCancelled>(e =>
        {
            _jobs.Last().Route(e);
            Status = StageStatus.Cancelled;
        });
        
        Handle<StageRetried>(e =>
        {
            Status = StageStatus.Queued;
        });
    }

    public Guid StageId { get; private set; }
    public StageStatus Status { get; private set;}

    public IEnumerable<ProcessorJobV2> Jobs => _jobs;

    /// <summary>
    /// Null while queued: after started, failed and retried, the stage reports no current job even
    /// though Jobs still holds the failed attempt, and the next start makes the second job current.
    /// </summary>
    public ProcessorJobV2? CurrentJob
    {
        get
        {
            return Status != StageStatus.Queued ? _jobs.LastOrDefault() : null;
        }
    }
    
    public Guid? NextStage { get; private set; }
    public bool Indexed { get; private set; }
    public int Order { get; private set; }
    public bool IsComplete => Status.In(StageStatus.Successful, StageStatus.Skipped);
    public bool IsQueued => Status == StageStatus.Queued;
    public bool IsRunning => Status == StageStatus.Running;
    public bool IsCancelled => Status == StageStatus.Cancelled;
    public bool IsFaulted => Status == StageStatus.Faulted;
    public bool CanCancel => Status.In(StageStatus.Queued, StageStatus.Running);
}
