/*
 * MediatR request answered with a Guid, carrying the processor id and the id of the stage it
 * refers to.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class StartPreProcessorStageCommand: IRequest<Guid>
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }

    public StartPreProcessorStageCommand(Guid processorId, Guid stageId)
    {
        ProcessorId = processorId;
        StageId = stageId;
    }
}
