/*
 * Holds a per-page notification setting whose properties are all settable; frequency and
 * last-notified time may be null.
 */
namespace PriraTor.WebApps.Account.Notifications;

public interface IProfileNotification
{
	Guid Id { get; set; }
	string PageId { get; set; }
	string NotificationType { get; set; }
	bool Enabled { get; set; }
	long? NotificationFrequency { get; set; }
	DateTimeOffset? LastNotified { get; set; }
}
