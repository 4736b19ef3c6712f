/*
 * Unlike its neighbours it derives from DomainCommand rather than IRequest directly; it carries a
 * processor id and an Indexed flag that defaults to false.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class CompleteProcessorV2Command : DomainCommand
{
    public Guid ProcessorId { get; }
    public bool Indexed { get; }

    public CompleteProcessorV2Command(Guid processorId, bool indexed = false)
    {
        ProcessorId = processorId;
        Indexed = indexed;
    }
}
