/*
 * Per-user notification setting for a page. Id and frequency are nullable, so either may be
 * absent.
 */
using System;

namespace PriraTor.WebApps.Account.API.Models.Notifications;

public class UserNotification
{
    public Guid? Id { get; set; }
    public string NotificationType { get; set; }
    public string PageId { get; set; }

    public bool Enabled { get; set; }

    public long? NotificationFrequency { get; set; }
}
