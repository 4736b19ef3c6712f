// Written for the build: the handler of QueryOAuthProvider (not shipped), over the OAuth service (048) the
// authorise handlers beside it create providers through. A provider exists once its sign-in came back; asked to
// wait, the handler looks again each second until it does (or the request is cancelled, or a minute passes).
// An unknown provider, or one of another type, is not found.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Features.OAuth;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Feature.OAuth;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth.Handlers;

public class QueryOAuthProviderHandler : IRequestHandler<QueryOAuthProvider, OAuthProviderModel>
{
    private static readonly TimeSpan WaitLimit = TimeSpan.FromMinutes(1);
    private readonly IOAuthService _oAuthService;

    public QueryOAuthProviderHandler(IOAuthService oAuthService) => _oAuthService = oAuthService;

    public async Task<OAuthProviderModel> Handle(QueryOAuthProvider request, CancellationToken cancellationToken)
    {
        var provider = await find(request);
        var until = DateTimeOffset.Now + WaitLimit;
        while (provider == null && request.WaitForAuthorised && DateTimeOffset.Now < until)
        {
            await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            provider = await find(request);
        }

        if (provider == null)
            throw new HttpResponseException(HttpStatusCode.NotFound, null);

        return new OAuthProviderModel
        {
            Id = provider.Id,
            ProviderType = provider.ProviderType,
            LastUpdated = provider.LastUpdated,
            TokenDuration = provider.TokenDuration,
            TokenExpiresAt = provider.LastUpdated.AddSeconds(provider.TokenDuration),
            Status = provider.Status,
            ProviderIdentifier = provider.ProviderIdentifier
        };
    }

    private async Task<OAuthProvider> find(QueryOAuthProvider request)
    {
        var provider = await _oAuthService.QueryProvider(request.Id);
        return provider == null || (!string.IsNullOrEmpty(request.ProviderType) &&
                                    !string.Equals(provider.ProviderType, request.ProviderType, StringComparison.OrdinalIgnoreCase))
            ? null
            : provider;
    }
}
