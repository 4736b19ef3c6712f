/*
 * Tracks one attempt at running a stage as an event-sourced entity: the constructor registers a
 * handler per stage event, StageStarted records the job id and marks it Running, and each later
 * outcome event overwrites Status with the matching result.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

namespace PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

public class ProcessorJobV2 : EntityBase
{
    public ProcessorJobV2()
    {
        Handle<StageStarted>(started =>
        {
            JobId = started.JobId;
            Status = JobStatus.Running;
        });
             
        Handle<StageSuccessful>(completed =>
        {
            Status = JobStatus.Successful;
        });
        
        Handle<StageFailed>(completed =>
        {
            Status = JobStatus.Failed;
        });
        
        Handle<StageSkipped>(skipped =>
        {
            Status = JobStatus.Skipped;
        });
        
        Handle<StageCancelled>(cancelled =>
        {
            Status = JobStatus.Cancelled;
        });
    }
    
    public Guid JobId { get; private set; }
    public JobStatus Status { get; private set; }
}
