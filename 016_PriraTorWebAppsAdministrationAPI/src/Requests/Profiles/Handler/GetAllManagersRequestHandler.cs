// Written for the build: the handler of GetAllManagersRequest (not shipped): every stored profile, as the user a
// manager can be assigned from (AssignManagerRequest), by identity and name, in name order.
using PriraTor.WebApps.Account.Profile;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler;

public class GetAllManagersRequestHandler : IRequestHandler<GetAllManagersRequest, IEnumerable<ManagerModel>>
{
    private readonly IProfileService _profileService;

    public GetAllManagersRequestHandler(IProfileService profileService) => _profileService = profileService;

    public async Task<IEnumerable<ManagerModel>> Handle(GetAllManagersRequest request, CancellationToken cancellationToken) =>
        (await _profileService.GetAllProfiles())
        .Select(profile => new ManagerModel { IdentityId = profile.IdentityId, Name = profile.Name })
        .OrderBy(manager => manager.Name, StringComparer.CurrentCultureIgnoreCase)
        .ToArray();
}
