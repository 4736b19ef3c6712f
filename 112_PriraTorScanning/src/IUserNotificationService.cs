/*
 * Declares warning logging that is also shown to the user; only the non-severe call may omit its
 * caption.
 */
namespace PriraTor.Scanning;

public interface IUserNotificationService
{
    void LogWarningAndShowUser(string error_message, string caption_text = "");

    void LogWarningSevereAndShowUser(string error_message, string caption_text);
}
