/*
 * Notification settings for one profile and page: type, enabled flag, frequency and last sent
 * time.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Profiles;

using PriraTor.WebApps.Account.Notifications;

public class UserProfileNotification
{
    public UserProfileNotification()
    {
        
    }
    /// <summary>
    /// Copies all six values from an IProfileNotification; the parameterless constructor leaves
    /// them null, and Enabled false.
    /// </summary>
    public UserProfileNotification(IProfileNotification profileNotification)
    {
        Id = profileNotification.Id;
        PageId = profileNotification.PageId;
        NotificationType = profileNotification.NotificationType;
        Enabled = profileNotification.Enabled;
        NotificationFrequency = profileNotification.NotificationFrequency;
        LastNotified = profileNotification.LastNotified;
    }
    
    public Guid? Id { get; set; }
    public string? PageId { get; set; }
    public string? NotificationType { get; set; }
    public bool Enabled { get; set; }
    public long? NotificationFrequency { get; set; }
    public DateTimeOffset? LastNotified { get; set; }
}
