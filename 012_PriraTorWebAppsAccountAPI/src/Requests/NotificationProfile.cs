/*
 * AutoMapper profile that maps IProfileNotification to UserNotification by matching member names;
 * GetNotificationsRequestHandler maps each notification with it.
 */
using AutoMapper;
using PriraTor.WebApps.Account.API.Models.Notifications;
using PriraTor.WebApps.Account.Notifications;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class NotificationProfile : AutoMapper.Profile
    {
        public NotificationProfile()
        {
            CreateMap<IProfileNotification, UserNotification>();
        }
    }
}
