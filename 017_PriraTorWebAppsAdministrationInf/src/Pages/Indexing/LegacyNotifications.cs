/*
 * Resolves per-event notification flags for an RIAPage: each event uses its own nullable setting
 * when set, else the page-wide NotificationsEnabled.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyNotifications : PriraTor.WebApps.Administration.Pages.Indexing.INotificaitons
{
    private readonly RIAPage _ria;

    public LegacyNotifications(RIAPage ria)
    {
        _ria = ria;
    }

    /// <summary>
    /// E.g. null with NotificationsEnabled true gives true; an explicit false wins.
    /// </summary>
    public bool Added => _ria.EnableAddedNotification ?? _ria.NotificationsEnabled;

    public bool Routed => _ria.EnableRoutedNotification ?? _ria.NotificationsEnabled;

    public bool Reactivated => _ria.EnableReactivatedNotification ?? _ria.NotificationsEnabled;
}
