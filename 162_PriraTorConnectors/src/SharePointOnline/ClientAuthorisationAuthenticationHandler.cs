/*
 * Hands out the access token already stored on a ClientAuthorisation through the OAuth handler
 * interface, without fetching or refreshing it.
 */
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.SharePointOnline;

internal class ClientAuthorisationAuthenticationHandler : IOAuthAuthenticationHandler
{
    private readonly ClientAuthorisation _clientAuthorisation;

    public ClientAuthorisationAuthenticationHandler(ClientAuthorisation clientAuthorisation)
    {
        _clientAuthorisation = clientAuthorisation;
    }

    /// <summary>
    /// False signals that InvalidateAsync cannot be used and throws.
    /// </summary>
    public bool CanBeInvalidated => false;

    public Task<string> GetAccessTokenAsync(CancellationToken cancellationToken)
    {
        // Yields a null token when OAuth is absent.
        return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken)!;
    }

    public Task InvalidateAsync(CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }
}
