/*
 * Answers GetAzureModeRequest with true only when the injected principal is authenticated and the
 * configuration service reports IsAzureMode, so anonymous users always get false. Identity is read
 * with the null-forgiving operator, so the principal must carry an Identity.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Configuration.Handlers;

public class GetAzureModeRequestHandler : IRequestHandler<GetAzureModeRequest, bool>
{
    private readonly ConfigurationService _configurationService;
    private readonly IPrincipal _user;
    
    public GetAzureModeRequestHandler(ConfigurationService configurationService, IPrincipal user)
    {
        _configurationService = configurationService;
        _user = user;
    }

    public async Task<bool> Handle(GetAzureModeRequest request, CancellationToken cancellationToken)
    {
        return _user.Identity!.IsAuthenticated && _configurationService.IsAzureMode;
    }
}
