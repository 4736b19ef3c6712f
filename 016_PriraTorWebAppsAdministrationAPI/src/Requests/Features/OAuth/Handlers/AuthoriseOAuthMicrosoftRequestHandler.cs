/*
 * Starts a "microsoft" provider from the request's Id alone, with no code, no callback URL and no
 * metadata.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthMicrosoftRequestHandler : IRequestHandler<AuthoriseOAuthMicrosoftRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthMicrosoftRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthMicrosoftRequest request, CancellationToken cancellationToken)
    {
        await _oAuthService.CreateProvider("microsoft", (string?)null, request.Id, (string?)null, null);
    }
}
