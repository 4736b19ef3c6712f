/*
 * MediatR request answered with a Guid, wrapping an OpenQueueConfiguration, such as the personal
 * or shared subtype.
 */
using PriraTor.WebApps.Indexing.Commands;
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Queue;

public class CreateQueueCommand : IRequest<Guid>
{
    public CreateQueueCommand(OpenQueueConfiguration details)
    {
        Details = details;
    }

    public OpenQueueConfiguration Details { get; }
}
