/*
 * Deletes an application key only if it belongs to the signed-in user. The request's Id is looked
 * for among the keys the key manager lists for the user's profile, and only a match is passed to
 * Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.API.Models.Keys;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.Keys.Handlers
{
    public class DeleteApplicationKeyRequestHandler : IRequestHandler<DeleteApplicationKeyRequest>
    {
        private readonly IKeyManagerService _keyManagerService;
        private readonly IPrincipal _user;
        private readonly IProfileService _profileService;
        

        public DeleteApplicationKeyRequestHandler(IKeyManagerService keyManagerService, IPrincipal user, IProfileService profileService)
        {
            _keyManagerService = keyManagerService;
            _user = user;
            _profileService = profileService;
        }

       

        public async Task Handle(DeleteApplicationKeyRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            if (userProfile == null)
            {
                // Without a profile there is no key list to check ownership against, so the call
                // fails here.
                throw new Exception("Unable to find user profile");
            }

            // This is the ownership check: the delete runs only when the id is in this user's own
            // key list. An existing key of another user and an id that exists nowhere both end in
            // the same KeyNotFoundException.
            if (_keyManagerService.ApplicationKeys(userProfile).Any(k=>k.Id==request.Id))
            {
                await _keyManagerService.Delete(request.Id);

                // Returning here means the throw below is reached only when no owned key matched.
                return;
            }

            throw new KeyNotFoundException($"Unable to find Application key with Id: {request.Id}");
            

        }
    }
}
