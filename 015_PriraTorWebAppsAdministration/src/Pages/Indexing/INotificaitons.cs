/*
 * Flags which item events send notifications: items added, routed and reactivated.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing;

public interface INotificaitons
{
    bool Added { get; }
    bool Routed { get; }
    bool Reactivated { get; }
}
