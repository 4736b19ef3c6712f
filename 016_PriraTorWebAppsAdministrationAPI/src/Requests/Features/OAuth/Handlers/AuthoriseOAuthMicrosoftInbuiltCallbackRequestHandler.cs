/*
 * Hands a received authorisation code, along with the Id and callback URL, to the OAuth service
 * under the "microsoftInbuilt" key, with no metadata.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthMicrosoftInbuiltCallbackRequestHandler : IRequestHandler<AuthoriseOAuthMicrosoftInbuiltCallbackRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthMicrosoftInbuiltCallbackRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthMicrosoftInbuiltCallbackRequest request, CancellationToken cancellationToken)
    {
        // The key here is "microsoftInbuilt", while the handler that starts the matching flow
        // sends "microsoft".
        await _oAuthService.CreateProvider("microsoftInbuilt", request.Code, request.Id, request.CallbackUrl, null);
    }
}
