/*
 * Records an item moving from a source id to a target id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Moved : DomainEvent
{
    public Moved()
    {
    }

    public Guid TargetId { get; set; }

    public Guid SourceId { get; set; }

    /// <summary>
    /// The source id comes first and the target second. Both are Guid, so swapping them at a call
    /// site still compiles.
    /// </summary>
    public Moved(Guid sourceId, Guid targetId)
    {
        TargetId = targetId;
        SourceId = sourceId;
    }
}
