/*
 * Handler that answers whether group sync can be configured by returning the authentication
 * service's CanConfigureGroupSync flag; it runs synchronously inside the async method and ignores
 * the request.
 */
using PriraTor.WebApps.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

public class GetCanConfigureSyncRequestHandler : IRequestHandler<GetCanConfigureSyncRequest, bool>
{
    private readonly IAuthenticationService _authenticationService;

    public GetCanConfigureSyncRequestHandler(IAuthenticationService authenticationService) 
    { 
        _authenticationService = authenticationService;
    }

    public async Task<bool> Handle(GetCanConfigureSyncRequest request, CancellationToken cancellationToken)
    {
        return _authenticationService.CanConfigureGroupSync;
    }
}
