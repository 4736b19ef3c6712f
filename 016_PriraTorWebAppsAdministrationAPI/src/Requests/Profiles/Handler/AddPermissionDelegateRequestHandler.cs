/*
 * Lets one user delegate permissions to another. Both profile summaries are loaded by user id and
 * each one is checked for existence. Only then is the pairing stored through the delegate
 * permission service. Nothing is returned, and a missing user surfaces as a KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class AddPermissionDelegateRequestHandler : IRequestHandler<AddPermissionDelegateRequest>
    {
        private readonly IProfileDelegatePermissionService _profileDelegateService;
        private readonly IProfileService _profileService;
        
        public AddPermissionDelegateRequestHandler(IProfileDelegatePermissionService profileDelegateService,
            IProfileService profileService)
        {
            _profileDelegateService = profileDelegateService;
            _profileService = profileService;
        }
        
        public async Task Handle(AddPermissionDelegateRequest request, CancellationToken cancellationToken)
        {
            // Both lookups run before either null check, so a missing user still costs two service
            // calls.
            var profile = await _profileService.GetSummary(request.UserId);
            var delegateProfile = await _profileService.GetSummary(request.DelegateUserId);
            
            // When both ids are unknown, this check fires first, so the error names the user
            // profile and not the delegate.
            if (profile == null)
            {
                throw new KeyNotFoundException("Unable to find user profile");
            }

            if (delegateProfile == null)
            {
                throw new KeyNotFoundException("Unable to find delegate profile");
            }
            
            await _profileDelegateService.AddDelegatePermission(profile, delegateProfile);
        }
    }
}
