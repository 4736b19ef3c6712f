/*
 * Records a processor stage finishing, with the stage id and its state in a ProcessorStageResult.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class StageCompleted : DomainEvent
{
    public ProcessorStageResult Result { get; set; }

    public StageCompleted(ProcessorStageResult result)
    {
        Result = result;
    }

    public StageCompleted()
    {
    }
}
