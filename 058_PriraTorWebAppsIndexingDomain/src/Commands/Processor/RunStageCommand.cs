/*
 * Request with no response that names a processor and one of its stages by id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Processor;

public class RunStageCommand: IRequest
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }

    public RunStageCommand(Guid processorId, Guid stageId)
    {
        ProcessorId = processorId;
        StageId = stageId;
    }
}
