/*
 * Removes one delegate permission entry, identified by PermissionDelegateId, from a user's
 * profile. It then clears the indexing permission cache for the user name that the removal call
 * returns.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class DeletePermissionDelegateRequestHandler : IRequestHandler<DeletePermissionDelegateRequest>
    {
        private readonly IProfileDelegatePermissionService _profileDelegateService;
        private readonly IProfileService _profileService;
        private readonly IIndexingPermissionCache _indexingPermissionCache;

        public DeletePermissionDelegateRequestHandler(IProfileDelegatePermissionService profileDelegateService,
            IProfileService profileService,
            IIndexingPermissionCache indexingPermissionCache)
        {
            _profileDelegateService = profileDelegateService;
            _profileService = profileService;
	        _indexingPermissionCache = indexingPermissionCache;
        }
        
        public async Task Handle(DeletePermissionDelegateRequest request, CancellationToken cancellationToken)
        {
            var profile = await _profileService.GetSummary(request.UserId);

            // The summary is passed on without a null check, so the handling of an unknown user is
            // left to RemoveDeletePermission.
            var deletedUserName = await _profileDelegateService.RemoveDeletePermission(profile, request.PermissionDelegateId);

            // The cache is cleared only after the removal completes, so if the removal throws, the
            // cache is left unchanged.
            await _indexingPermissionCache.ClearPermissionsForUser(deletedUserName);

        }
    }
}
