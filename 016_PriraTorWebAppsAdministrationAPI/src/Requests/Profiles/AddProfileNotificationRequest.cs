/*
 * Bundles a profile notification model with a user id in a MediatR request that returns no value,
 * both properties set by the constructor.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class AddProfileNotificationRequest : IRequest
    {
        public UserProfileNotification Notification { get; set; }
        public string UserId { get; set; }
        public AddProfileNotificationRequest(UserProfileNotification notification, string userId)
        {
            Notification = notification;
            UserId = userId;
        }
    }
}
