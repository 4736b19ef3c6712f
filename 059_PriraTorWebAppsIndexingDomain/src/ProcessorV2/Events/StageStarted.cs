/*
 * Records a V2 stage starting, naming the stage and the job, given stage first.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageStarted : DomainEvent
{
    public StageStarted()
    {
    }

    public StageStarted(Guid stageId, Guid jobId)
    {
        StageId = stageId;
        JobId = jobId;
    }

    public Guid StageId { get; set; }
    public Guid JobId { get; set; }
}
