/*
 * MediatR request with no response carrying processor, stage and job ids together with that
 * stage's ProcessorStageV2Result, all fixed at construction.
 */
using PriraTor.WebApps.Metadata;
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class SucceedProcessorStageV2Command: IRequest
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }
    public Guid JobId { get; }
    public ProcessorStageV2Result Result { get; }

    public SucceedProcessorStageV2Command(Guid processorId, Guid stageId, Guid jobId, ProcessorStageV2Result result)
    {
        ProcessorId = processorId;
        StageId = stageId;
        JobId = jobId;
        Result = result;
    }
}
