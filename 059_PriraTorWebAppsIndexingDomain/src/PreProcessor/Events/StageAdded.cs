/*
 * Records a stage added to a pre-processor, by stage id. The empty constructor leaves StageId as
 * Guid.Empty.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

public class StageAdded : DomainEvent
{
    public StageAdded(Guid stageId)
    {
        StageId = stageId;
    }

    public StageAdded()
    {
    }

    public Guid StageId { get; set; }
}
