/*
 * Lists the signed-in user's delegate permissions by joining two results from the delegate
 * permission service. One result is the delegated profiles; the other is key/value pairs whose
 * value is a profile id and whose key becomes the entry's Id.
 */
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions.Handlers
{
    public class GetDelegatePermissionsRequestHandler : IRequestHandler<GetDelegatePermissionsRequest, UserProfileDelegatePermission[]>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileDelegatePermissionService _profilePermissionService;
        private readonly IPrincipal _user;

        public GetDelegatePermissionsRequestHandler(IProfileService profileService, IPrincipal user, IProfileDelegatePermissionService profilePermissionService)
        {
            _profileService = profileService;
            _user = user;
            _profilePermissionService = profilePermissionService;
        }

        public async Task<UserProfileDelegatePermission[]> Handle(GetDelegatePermissionsRequest request, CancellationToken cancellationToken)
        {
            var currentUser = await _profileService.GetSummary(_user.GetUserId());
            var profiles = await _profilePermissionService.GetDelegatePermissionProfiles(currentUser);
            var profileKvps = await _profilePermissionService.GetDelegatePermissions(currentUser);
            // Each profile is paired with the key of the first pair whose value equals the
            // profile's id. For example, profiles P1 and P2 with the single pair {K1: P1} give [K1
            // with P1, default key with P2], because FirstOrDefault yields a default pair when
            // nothing matches. Each profile scans the whole pair list.
            return profiles.Select(y=>new UserProfileDelegatePermission
            {
                Id =  profileKvps.FirstOrDefault(kvp=>kvp.Value==y.Id).Key,
                User = new UserProfile(y)
            }).ToArray();
        }
    }
}
