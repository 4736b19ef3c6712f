/*
 * Carries a notification's message and title, both required and init-only. The two-argument
 * constructor satisfies both, with the title defaulting to empty.
 */
namespace PriraTor.Core.Common.Notifications
{
    public class NotificationEvent
    {
        public NotificationEvent()
        {
        }

        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
        public NotificationEvent(string message, string title = "")
        {
            Message = message;
            Title = title;
        }

        public required string Message { get; init; }
        public required string Title { get; init; }
    }
}
