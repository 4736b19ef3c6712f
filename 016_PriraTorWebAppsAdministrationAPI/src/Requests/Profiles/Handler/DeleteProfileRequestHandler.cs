/*
 * Deletes a profile by its Guid id through the profile service, and ignores requests whose id is
 * Guid.Empty.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class DeleteProfileRequestHandler : IRequestHandler<DeleteProfileRequest>
    {
        private readonly IProfileService _profileService;
        
        public DeleteProfileRequestHandler(IProfileService profileService)
        {
            _profileService = profileService;
        }
        
        public async Task Handle(DeleteProfileRequest request, CancellationToken cancellationToken)
        {
            // Guid.Empty returns quietly without calling the service, so the caller sees success
            // and no error.
            if (request.ProfileId == System.Guid.Empty)
            {
                return;
            }
			
			await _profileService.DeleteProfile(request.ProfileId);
        }
    }
}
