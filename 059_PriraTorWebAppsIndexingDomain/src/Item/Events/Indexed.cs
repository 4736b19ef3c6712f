/*
 * Marks an item as indexed and records the user. The parameterless constructor leaves UserId null.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Indexed : DomainEvent
{
    public Indexed()
    {
    }

    public Indexed(string userId)
    {
        UserId = userId;
    }

    public string UserId { get; set; }
}
