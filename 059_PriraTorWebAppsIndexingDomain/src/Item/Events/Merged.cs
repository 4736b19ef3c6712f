/*
 * Marks an item as merged and holds its TargetId. With no arguments, TargetId stays Guid.Empty.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Merged : DomainEvent
{
    public Merged()
    {
    }

    public Merged(Guid targetId)
    {
        TargetId = targetId;
    }

    public Guid TargetId { get; set; }
}
