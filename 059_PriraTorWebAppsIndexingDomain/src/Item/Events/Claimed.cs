using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

/// <summary>
/// This event is raised when an item is claimed.
/// </summary>
public class Claimed : DomainEvent
{
    public Claimed()
    {
    }

    public string UserId { get; set; }

    /// <summary>
    /// Only the user is set; Timestamp takes its initializer.
    /// </summary>
    public Claimed(string userId)
    {
        UserId = userId;
    }
    
    /// <summary>
    /// Filled in when the object is built. When deserialized JSON lacks it, it holds the time of
    /// deserialization, not the time of the claim.
    /// </summary>
    public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;
}
