/*
 * Maintains a profile's notifications and returns lists of profiles for a digest time, or for an
 * intray time and day; every member is asynchronous.
 */
namespace PriraTor.WebApps.Account.Notifications;

public interface IProfileNotificationService
{
	/// <summary>
	/// The id is nullable here, whereas deleting a notification or updating last-notified requires
	/// one.
	/// </summary>
	Task CreateOrUpdateNotification(IProfile profile, Guid? id, string pageId, string notificationType, bool enabled, long? notificationFrequency);
	Task DeleteNotification(IProfile profile, Guid Id);
	Task UpdateLastNotified(IProfile profile, Guid Id);
	Task<List<IProfile>> GetDigestUsers(string digestTime, bool isSystemRun);
	Task<List<IProfile>> GetIntraySummaryUsers(string intrayTime, string intrayDay, bool isSystemRun);
}
