/*
 * Starts an "eim" provider from the request's Id alone: the OAuth service gets no code, no
 * callback URL and no metadata.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthEimRequestHandler : IRequestHandler<AuthoriseOAuthEimRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthEimRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthEimRequest request, CancellationToken cancellationToken)
    {
        // The two explicitly typed nulls stand for the code and the callback URL, which this flow
        // does not supply.
        await _oAuthService.CreateProvider("eim", (string?)null, request.Id, (string?)null, null);
    }
}
