/*
 * Answers GetProfileRequest by loading the user's profile summary and wrapping it in the API's
 * UserProfile model.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class GetProfileRequestHandler : IRequestHandler<GetProfileRequest, UserProfile>
    {
        private readonly IProfileService _profileService;
        
        public GetProfileRequestHandler(IProfileService profileService)
        {
            _profileService = profileService;
        }
        
        public async Task<UserProfile> Handle(GetProfileRequest request, CancellationToken cancellationToken)
        {
	        // No null check is made, so whatever GetSummary returns, including null, goes straight
	        // into the UserProfile constructor.
	        var summary = await _profileService.GetSummary(request.UserId);

	        var model = new UserProfile(summary);
	        
	        return model;
        }
    }
}
