/*
 * Lists the delegate profiles of a user, pairing each one with the id of its delegation entry. Two
 * service calls are made for the same user. One yields the delegate profiles, and the other yields
 * key-value pairs whose value is a profile id and whose key is the delegation id.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class GetPermissionDelegatesRequestHandler : IRequestHandler<GetPermissionDelegatesRequest, UserProfileDelegatePermission[]>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileDelegatePermissionService _profilePermissionService;
        
        public GetPermissionDelegatesRequestHandler(IProfileService profileService,
            IProfileDelegatePermissionService profilePermissionService)
        {
            _profileService = profileService;
            _profilePermissionService = profilePermissionService;
        }
        
        public async Task<UserProfileDelegatePermission[]> Handle(GetPermissionDelegatesRequest request, CancellationToken cancellationToken)
        {
            var currentUser = await _profileService.GetSummary(request.UserId);
            var profiles = await _profilePermissionService.GetDelegatePermissionProfiles(currentUser);
            var profileKvps = await _profilePermissionService.GetDelegatePermissions(currentUser);
            
            // Output order follows the profiles, and each Id comes from a linear search for the
            // pair whose value equals the profile id. For example, profiles [P1, P2] with pairs
            // {10→P2, 11→P1} give [(11, P1), (10, P2)].
            return profiles.Select(y => new UserProfileDelegatePermission
            {
                Id = profileKvps.FirstOrDefault(kvp => kvp.Value == y.Id).Key,
                User = new UserProfile(y)
            }).ToArray();
        }
    }
}
