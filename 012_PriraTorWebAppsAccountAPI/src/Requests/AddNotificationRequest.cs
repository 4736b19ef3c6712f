/*
 * MediatR command carrying a UserNotification to create for the current user;
 * AddNotificationRequestHandler ignores it when it is null.
 */
using MediatR;
using PriraTor.WebApps.Account.API.Models.Notifications;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class AddNotificationRequest : IRequest
    {
        public UserNotification Notification { get; set; }

        public AddNotificationRequest(UserNotification notification)
        {
            Notification = notification;
        }
    }
}
