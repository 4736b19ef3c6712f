/*
 * Records a processor stage starting, by stage id. The empty constructor leaves StageId as
 * Guid.Empty.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class StageStarted : DomainEvent
{
    public StageStarted()
    {
    }
    public StageStarted(Guid stageId)
    {
        StageId = stageId;
    }

    public Guid StageId { get; set; }
}
