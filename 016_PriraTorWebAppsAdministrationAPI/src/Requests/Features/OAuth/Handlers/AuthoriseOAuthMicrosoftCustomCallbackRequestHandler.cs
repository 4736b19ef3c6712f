/*
 * Hands a received authorisation code, along with the Id and callback URL, to the OAuth service
 * under the "microsoftCustom" key, with no metadata.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthMicrosoftCustomCallbackRequestHandler : IRequestHandler<AuthoriseOAuthMicrosoftCustomCallbackRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthMicrosoftCustomCallbackRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthMicrosoftCustomCallbackRequest request, CancellationToken cancellationToken)
    {
        // Passing the code here is what sets this handler apart from the one that starts the
        // "microsoftCustom" flow, which sends a null code.
        await _oAuthService.CreateProvider("microsoftCustom", request.Code, request.Id, request.CallbackUrl, null);
    }
}
