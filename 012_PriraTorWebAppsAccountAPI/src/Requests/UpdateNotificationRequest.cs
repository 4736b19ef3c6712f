/*
 * MediatR command carrying a UserNotification whose Id selects which of the current user's
 * notifications to change.
 */
using MediatR;
using PriraTor.WebApps.Account.API.Models.Notifications;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class UpdateNotificationRequest : IRequest
    {
        public UserNotification Notification { get; set; }

        public UpdateNotificationRequest(UserNotification notification)
        {
            Notification = notification;
        }
    }
}
