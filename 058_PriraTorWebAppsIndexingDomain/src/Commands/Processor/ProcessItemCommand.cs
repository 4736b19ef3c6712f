/*
 * MediatR request answered with a Guid, pairing an item id with a ProcessPayload from the
 * Processor namespace, both read-only after construction.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Processor;

public class ProcessItemCommand: IRequest<Guid>
{
    public ProcessItemCommand(Guid itemId, ProcessPayload payload)
    {
        ItemId = itemId;
        Payload = payload;
    }

    public Guid ItemId { get; }
    public ProcessPayload Payload { get; }
}
