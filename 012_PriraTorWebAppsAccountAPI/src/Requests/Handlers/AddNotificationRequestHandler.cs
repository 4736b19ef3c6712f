/*
 * Creates a notification for the signed-in user from the request's UserNotification. It loads the
 * user's profile and passes the page, type, enabled flag and frequency to the notification
 * service's create-or-update call. The id argument is null, which is what sets this apart from the
 * update handler, since that one passes the notification's own Id.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.Handlers
{
    public class AddNotificationRequestHandler:IRequestHandler<AddNotificationRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileNotificationService _profileNotificationService;
        private readonly IPrincipal _user;

        public AddNotificationRequestHandler(IProfileService profileService, IPrincipal user, IProfileNotificationService profileNotificationService)
        {
            _profileService = profileService;
            _user = user;
            _profileNotificationService = profileNotificationService;
        }

        public async Task Handle(AddNotificationRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            // A missing profile, or a missing notification below, ends the call without error and
            // creates nothing.
            if (userProfile==null)
            {
                return;
            }

            if (request.Notification == null)
            {
                return;
            }

            await _profileNotificationService.CreateOrUpdateNotification(userProfile, null, request.Notification.PageId, request.Notification.NotificationType, request.Notification.Enabled, request.Notification.NotificationFrequency);
        }
    }
}
