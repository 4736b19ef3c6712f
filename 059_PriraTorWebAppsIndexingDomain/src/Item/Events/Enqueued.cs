/*
 * Marks an item entering a queue and carries no data of its own.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Enqueued : DomainEvent
{
}
