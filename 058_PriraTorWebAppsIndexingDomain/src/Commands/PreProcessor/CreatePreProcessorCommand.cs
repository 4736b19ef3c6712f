/*
 * MediatR request with no response; it carries a single item id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class CreatePreProcessorCommand: IRequest
{
    public Guid ItemId { get; }

    public CreatePreProcessorCommand(Guid itemId)
    {
        ItemId = itemId;
    }
}
