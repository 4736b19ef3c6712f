namespace PriraTor.Core.Routing.Notifications;

/// <summary>
/// Notification indicating Routing is aborting
/// </summary>
public class AbortingNotification
{
    /// <summary>
    /// Reason why routing is aborting
    /// </summary>
    public required string Reason { get; init; }
}
