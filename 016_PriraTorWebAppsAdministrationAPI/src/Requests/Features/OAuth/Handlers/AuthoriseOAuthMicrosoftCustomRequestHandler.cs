/*
 * Starts a "microsoftCustom" provider without a code, sending the Id and callback URL plus
 * metadata that records which external connection the provider belongs to.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class AuthoriseOAuthMicrosoftCustomRequestHandler : IRequestHandler<AuthoriseOAuthMicrosoftCustomRequest>
{
    private readonly IOAuthService _oAuthService;

    public AuthoriseOAuthMicrosoftCustomRequestHandler(IOAuthService oAuthService)
    {
        _oAuthService = oAuthService;
    }

    public async Task Handle(AuthoriseOAuthMicrosoftCustomRequest request, CancellationToken cancellationToken)
    {
        // A fresh dictionary is built for each call, holding one entry whose value is the
        // ExternalConnectionId Guid in its default string form.
        Dictionary<string, string> metadata = new Dictionary<string, string>();
        metadata["externalConnectionId"] = request.ExternalConnectionId.ToString();
        await _oAuthService.CreateProvider("microsoftCustom", (string?)null, request.Id, request.CallbackUrl, metadata);
    }
}
