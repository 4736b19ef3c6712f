/*
 * Updates one of the signed-in user's notifications from the request's UserNotification. It passes
 * the notification's Id, page, type, enabled flag and frequency to the notification service's
 * create-or-update call.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class UpdateNotificationRequestHandler : IRequestHandler<UpdateNotificationRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IPrincipal _user;
        private readonly IProfileNotificationService _profileNotificationService;

        public UpdateNotificationRequestHandler(IProfileService profileService, IPrincipal user, IProfileNotificationService profileNotificationService)
        {
            _profileService = profileService;
            _user = user;
            _profileNotificationService = profileNotificationService;
        }

        public async Task Handle(UpdateNotificationRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            // A missing profile, or a missing notification below, returns without error and writes
            // nothing.
            if (userProfile == null)
            {
                return;
            }

            if (request.Notification == null)
            {
                return;
            }

            // The notification's own Id goes where AddNotificationRequestHandler passes null; the
            // other arguments match that handler's call.
            await _profileNotificationService.CreateOrUpdateNotification(userProfile, request.Notification.Id, request.Notification.PageId, request.Notification.NotificationType, request.Notification.Enabled, request.Notification.NotificationFrequency);
        }

    }
}
