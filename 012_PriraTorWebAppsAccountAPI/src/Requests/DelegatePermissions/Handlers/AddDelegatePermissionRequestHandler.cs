/*
 * Grants delegate permission from the signed-in user to another user. Both profiles are loaded
 * through the profile service: the current one by the principal's user id, the target one from the
 * request's Permission. The pair is then passed to the delegate permission service, with the
 * current user first and the target second.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions.Handlers
{
    internal class AddDelegatePermissionRequestHandler : IRequestHandler<AddDelegatePermissionRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileDelegatePermissionService _profilePermissionService;
        private readonly IPrincipal _user;

        public AddDelegatePermissionRequestHandler(IProfileService profileService, IPrincipal user, IProfileDelegatePermissionService profilePermissionService)
        {
            _profileService = profileService;
            _user = user;
            _profilePermissionService = profilePermissionService;
        }

        public async Task Handle(AddDelegatePermissionRequest request, CancellationToken cancellationToken)
        {
            var currentUser = await _profileService.GetSummary(_user.GetUserId());
            // The target is looked up by principal id first. The email is tried only when that
            // lookup returns null, for example when a principal's id has no profile but its email
            // does.
            var targetUser = await _profileService.GetSummary(request.UserToAdd.Principal.Id);
            if (targetUser == null)
            {
                targetUser = await _profileService.GetSummary(request.UserToAdd.Principal.Email);

            }
            // Neither the id nor the email found a profile, so the call fails and no permission is
            // added.
            if (targetUser == null)
            {
                throw new System.Exception("Unable to find target user profile");

            }
            await _profilePermissionService.AddDelegatePermission(currentUser, targetUser);
        }
    }
}
