/*
 * Authentication handler that adds nothing to the request.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

internal class NoOpAuthenticationHandler : IAuthenticationIntegrationHandler
{
    public Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = new(), HttpResponseMessage previousResponse = null)
    {
        // Reports success only on a first attempt, when there is no previous response, and failure
        // on any retry.
        return Task.FromResult(previousResponse == null);
    }
}
