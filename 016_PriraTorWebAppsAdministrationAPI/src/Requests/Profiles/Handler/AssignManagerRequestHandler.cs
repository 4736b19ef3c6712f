/*
 * Changes a user's manager and returns the updated profile. The current manager id is read before
 * the change, and then the new manager is set. Afterwards the cached indexing permissions of the
 * old manager and of the new manager are cleared. A failed assignment throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using PriraTor.WebApps.IndexingPermissions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class AssignManagerRequestHandler : IRequestHandler<AssignManagerRequest, UserProfile>
    {
        private readonly IProfileService _profileService;
        private readonly IIndexingPermissionCache _indexingPermissionCache;
        
        public AssignManagerRequestHandler(IProfileService profileService,
            IIndexingPermissionCache indexingPermissionCache)
        {
            _profileService = profileService;
            _indexingPermissionCache = indexingPermissionCache;
        }
        
        public async Task<UserProfile> Handle(AssignManagerRequest request, CancellationToken cancellationToken)
        {
            var profile = await _profileService.GetSummary(request.User);
            // This is captured before SetManager runs, because afterwards the previous manager can
            // no longer be read from the profile.
            var previousManagerId = profile.Manager;
            
            var assigned = await _profileService.SetManager(request.User, request.Manager);
            
            if (assigned == null)
            {
                throw new KeyNotFoundException("Unable to assign user manager with userid: " + request.User);
            }
            
            // as the user's manager has changed, clear the permissions of the previous and the new manager
            if (!String.IsNullOrEmpty(previousManagerId))
            {
                await _indexingPermissionCache.ClearPermissionsForUser(previousManagerId);
            }

            // Each clear is skipped for an empty id. For example, moving a user from manager A to
            // B clears A and B, and setting an empty Manager after A clears only A.
            if (!String.IsNullOrEmpty(request.Manager))
            {
                await _indexingPermissionCache.ClearPermissionsForUser(request.Manager);
            }
            
            return new UserProfile(assigned);
        }
    }
}
