/*
 * Starts a provider without a code, sending the Id, the callback URL and metadata that holds the
 * external connection Guid as a string.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Feature.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers
{
    public class AuthoriseOAuthMicrosoftInbuiltRequestHandler : IRequestHandler<AuthoriseOAuthMicrosoftInbuiltRequest>
    {
        private readonly IOAuthService _oAuthService;

        public AuthoriseOAuthMicrosoftInbuiltRequestHandler(IOAuthService oAuthService)
        {
            _oAuthService = oAuthService;
        }

        public async Task Handle(AuthoriseOAuthMicrosoftInbuiltRequest request, CancellationToken cancellationToken)
        {
            Dictionary<string, string> metadata = new Dictionary<string, string>();
            metadata["externalConnectionId"] = request.ExternalConnectionId.ToString();
            // The provider key is "microsoft", the same one the plain Microsoft handler uses; only
            // the callback URL and the metadata set the two calls apart.
            await _oAuthService.CreateProvider("microsoft", (string?)null, request.Id, request.CallbackUrl, metadata);
        }
    }
}
