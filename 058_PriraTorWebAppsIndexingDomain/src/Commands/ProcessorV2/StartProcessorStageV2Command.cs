/*
 * MediatR request answered with a Guid, carrying the ids of a processor and one of its stages.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class StartProcessorStageV2Command: IRequest<Guid>
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }

    public StartProcessorStageV2Command(Guid processorId, Guid stageId)
    {
        ProcessorId = processorId;
        StageId = stageId;
    }
}
