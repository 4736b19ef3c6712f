/*
 * Request with no response that names a processor and a stage by id, both set once in the
 * constructor.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class EnqueueNextStageCommand: IRequest
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }
    public EnqueueNextStageCommand(Guid processorId, Guid stageId)
    {
        ProcessorId = processorId;
        StageId = stageId;
    }
}
