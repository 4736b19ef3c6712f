/*
 * Records that a pre-processor stage was cancelled, naming the stage and the job.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageCancelled : DomainEvent
{
    public StageCancelled()
    {
        
    }
    
    /// <summary>
    /// The stage id comes before the job id. Both are Guid, so the compiler will not catch them
    /// swapped.
    /// </summary>
    public StageCancelled(Guid stageId, Guid jobId)
    {
        StageId = stageId;
        JobId = jobId;
    }
    public Guid StageId { get; set; }
    public Guid JobId { get; set; }
}
