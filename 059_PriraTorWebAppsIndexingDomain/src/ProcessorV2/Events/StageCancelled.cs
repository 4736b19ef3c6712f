/*
 * Records that a V2 stage was cancelled, with the stage id and possibly a job id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageCancelled : DomainEvent
{
    public StageCancelled()
    {
    }
    
    /// <summary>
    /// jobId is optional and stays null when no job is named.
    /// </summary>
    public StageCancelled(Guid stageId, Guid? jobId = default)
    {
        StageId = stageId;
        JobId = jobId;
    }
    
    public Guid StageId { get; set; }
    public Guid? JobId { get; set; }
}
