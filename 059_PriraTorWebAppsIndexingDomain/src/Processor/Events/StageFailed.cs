/*
 * Records a processor stage failing, with the stage id and its state in a ProcessorStageResult.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class StageFailed : DomainEvent
{
    public StageFailed(ProcessorStageResult result)
    {
        Result = result;
    }
    public StageFailed()
    {
    }

    public ProcessorStageResult Result { get; set; }
}
