using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

/// <summary>
/// This event is raised when an item is released.
/// </summary>
public class Released : DomainEvent
{
}
