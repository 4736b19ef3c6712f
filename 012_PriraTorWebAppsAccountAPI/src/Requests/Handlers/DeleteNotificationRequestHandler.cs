/*
 * Deletes one notification, identified by Guid, from the signed-in user's profile through the
 * notification service.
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
    public class DeleteNotificationRequestHandler : IRequestHandler<DeleteNotificationRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileNotificationService _profileNotificationService;
        private readonly IPrincipal _user;

        public DeleteNotificationRequestHandler(IProfileService profileService, IPrincipal user, IProfileNotificationService profileNotificationService)
        {
            _profileService = profileService;
            _user = user;
            _profileNotificationService = profileNotificationService;
        }

        public async Task Handle(DeleteNotificationRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            // A user without a profile returns without error, so the delete does nothing instead
            // of failing.
            if (userProfile == null)
            {
                return;
            }

            // The owner's profile goes to the service together with the id of the notification to
            // remove.
            await _profileNotificationService.DeleteNotification(userProfile, request.Id);
        }
    }
}
