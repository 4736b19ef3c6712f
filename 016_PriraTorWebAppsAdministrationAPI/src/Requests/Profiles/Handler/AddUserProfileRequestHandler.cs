/*
 * Creates a local profile for a user known to the authentication provider. The provider is
 * searched by the user id, and the match must exist and must not already have a local profile. The
 * profile is then created and seeded with default user defined values. Failures surface as
 * HttpResponseException: 404 when the provider has no match, and 409 when a profile already
 * exists.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class AddUserProfileRequestHandler : IRequestHandler<AddUserProfileRequest>
    {
        private readonly IProfileService _profileService;
        private readonly IAuthenticationService _authService;
        private readonly IProfileUserDefinedService _profileUserDefinedService;
        
        public AddUserProfileRequestHandler(IProfileService profileService,
            IAuthenticationService authService,
            IProfileUserDefinedService profileUserDefinedService)
        {
            _profileService = profileService;
            _authService = authService;
            _profileUserDefinedService = profileUserDefinedService;
        }
        
        public async Task Handle(AddUserProfileRequest request, CancellationToken cancellationToken)
        {
            // get account details from the authentication provider
            var filter = new UserSearchFilter { Term = request.UserId };
            // The search is by term and only the first match is taken, so the account's own Id,
            // not request.UserId, keys everything created below.
            var account = _authService.GetUsers(filter).FirstOrDefault();
            
            if (account == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // The conflict check looks up request.UserId, whereas creation and defaults use
            // account.Id from the provider.
            var profile = await _profileService.GetSummary(request.UserId);

            if (profile != null)
            {
	            throw new HttpResponseException(HttpStatusCode.Conflict);
            }
            
            // Defaults are populated only after the profile has been created, and both steps use
            // the same account.Id.
            await _profileService.CreateLocalUserProfile(account.Id, account.Email, account.DisplayName);
            
            // populate default user defined values
            await _profileUserDefinedService.PopulateDefault(account.Id);
        }
    }
}
