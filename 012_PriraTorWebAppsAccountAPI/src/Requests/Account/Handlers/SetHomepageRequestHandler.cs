/*
 * Stores the caller's chosen homepage on their profile, keyed by the injected principal's user id.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account.Handlers;

public class SetHomepageRequestHandler : IRequestHandler<SetHomepageRequest>
{
    private readonly IProfileService _profileService;
    private readonly IPrincipal _user;

    public SetHomepageRequestHandler(IProfileService profileService, IPrincipal user)
    {
        _profileService = profileService;
        _user = user;
    }
    
    public async Task Handle(SetHomepageRequest request, CancellationToken cancellationToken)
    {
        // The homepage is saved as its ToString text, which GetCurrentUserHandler later returns
        // unchanged as Homepage.
        await _profileService.SetHomepage(_user.GetUserId(), request.Homepage.ToString());
    }
}
