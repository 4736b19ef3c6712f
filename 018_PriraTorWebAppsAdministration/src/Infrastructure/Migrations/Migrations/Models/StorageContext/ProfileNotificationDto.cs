/*
 * Property bag for a per-profile, per-page notification setting with an on/off flag and a nullable
 * NotificationFrequency that may be left unset.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

public class ProfileNotificationDto
{
    public string ProfileId { get; set; }
    
    public string PageId { get; set; }
    
    public string NotificationType { get; set; }
    
    public bool Enabled { get; set; }
    
    public long? NotificationFrequency { get; set; }
    
    public string LastNotified { get; set; }
}
