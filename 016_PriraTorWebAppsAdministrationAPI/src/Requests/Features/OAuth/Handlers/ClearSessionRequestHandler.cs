/*
 * Clears an OAuth session by passing the request's Id to DeleteSession together with a fixed true
 * flag, and waits for it to finish.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class ClearSessionRequestHandler : IRequestHandler<ClearSessionRequest>
{
    private readonly IOAuthService _oAuthService;

    public ClearSessionRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(ClearSessionRequest request, CancellationToken cancellationToken)
    {
        await _oAuthService.DeleteSession(request.Id, true);
    }
}
