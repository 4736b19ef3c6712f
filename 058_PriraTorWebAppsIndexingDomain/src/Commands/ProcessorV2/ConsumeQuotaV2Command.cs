/*
 * Request with no response, holding only a processor id set at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class ConsumeQuotaV2Command : IRequest
{
    public Guid ProcessorId { get; }

    public ConsumeQuotaV2Command(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
