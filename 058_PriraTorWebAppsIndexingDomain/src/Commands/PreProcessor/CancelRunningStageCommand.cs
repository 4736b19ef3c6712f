/*
 * Request with no response whose only data is a read-only processor id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class CancelRunningStageCommand: IRequest
{
    public Guid ProcessorId { get; }

    public CancelRunningStageCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
