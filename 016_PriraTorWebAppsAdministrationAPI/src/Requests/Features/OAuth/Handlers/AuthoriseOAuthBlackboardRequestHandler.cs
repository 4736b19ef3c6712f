/*
 * Handles the request by asking the OAuth service to create a provider from the received code,
 * status and callback URL, with no metadata.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthBlackboardRequestHandler : IRequestHandler<AuthoriseOAuthBlackboardRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthBlackboardRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthBlackboardRequest request, CancellationToken cancellationToken)
    {
        // The request's Status Guid goes in the same argument position that the other handlers
        // fill with an Id.
        await _oAuthService.CreateProvider("blackbaud", request.Code, request.Status, request.CallbackUrl, null);
    }
}
