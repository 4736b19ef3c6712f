/*
 * Records a pre-processor stage that succeeded for a job, with an optional id for the stage that
 * comes next.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageSucceeded : DomainEvent
{
    public StageSucceeded()
    {
    }

    /// <summary>
    /// If nextStage is left at its default, NextStage is null.
    /// </summary>
    public StageSucceeded(Guid stageId, Guid jobId, Guid? nextStage  = default)
    {
        StageId = stageId;
        JobId = jobId;
        NextStage = nextStage;
    }
    
    public Guid StageId { get; set; }
    
    public Guid JobId { get; set; }
    
    public Guid? NextStage { get; set; }
}
