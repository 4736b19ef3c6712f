/*
 * Records a V2 stage being retried, by stage id. The empty constructor leaves StageId as
 * Guid.Empty.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;

public class StageRetried : DomainEvent
{
    public StageRetried(Guid stageId)
    {
        StageId = stageId;
    }

    public StageRetried()
    {
    }

    public Guid StageId { get; set; }
}
