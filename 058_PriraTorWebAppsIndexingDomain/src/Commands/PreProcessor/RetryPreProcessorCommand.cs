/*
 * MediatR request with no response carrying a processor id and a stage id, both read-only after
 * construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class RetryPreProcessorCommand: IRequest
{
    public Guid PreProcessorId { get; }
    public Guid StageId { get; }

    public RetryPreProcessorCommand(Guid preProcessorId, Guid stageId)
    {
        PreProcessorId = preProcessorId;
        StageId = stageId;
    }
}
