/*
 * Removes one of the signed-in user's delegate permissions by its Guid, then clears the cached
 * indexing permissions of the user that permission applied to.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.DelegatePermissions.Handlers
{
    public class DeleteDelegatePermissionRequestHandler : IRequestHandler<DeleteDelegatePermissionRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IProfileDelegatePermissionService _profilePermissionService;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        private readonly IPrincipal _user;

        public DeleteDelegatePermissionRequestHandler(IProfileService profileService, IPrincipal user, IProfileDelegatePermissionService profilePermissionService, IIndexingPermissionCache indexingPermissionCache)
        {
            _profileService = profileService;
            _user = user;
            _profilePermissionService = profilePermissionService;
            _indexingPermissionCache = indexingPermissionCache;
        }

        public async Task Handle(DeleteDelegatePermissionRequest request, CancellationToken cancellationToken)
        {
            var currentUser = await _profileService.GetSummary(_user.GetUserId());

            // The service returns the id of the user the removed permission applied to, and that
            // is how this handler learns whose cache to clear.
            var deletedPermissionUserId =
                await _profilePermissionService.RemoveDeletePermission(currentUser, request.PermissionToDelete);

            // This must run after the removal, because the removal supplies the id to clear;
            // afterwards the cache holds nothing for that user that was computed before the
            // permission was removed.
            await _indexingPermissionCache.ClearPermissionsForUser(deletedPermissionUserId);

        }
    }
}
