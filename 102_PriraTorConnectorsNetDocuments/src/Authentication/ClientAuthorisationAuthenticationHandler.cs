/*
 * Supplies an access token taken directly from an already obtained ClientAuthorisation instead of
 * fetching one, so the token can never be refreshed or invalidated.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.NetDocuments.Authentication;

internal class ClientAuthorisationAuthenticationHandler : IAuthenticationHandler
{
	private readonly ClientAuthorisation _clientAuthorisation;

	public ClientAuthorisationAuthenticationHandler(ClientAuthorisation client_authorisation)
	{
		_clientAuthorisation = client_authorisation;
	}

	public bool CanBeInvalidated => false;

	public Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
	{
		// Yields null when the authorisation carries no OAuth part.
		return Task.FromResult(_clientAuthorisation.OAuth?.AccessToken);
	}

	public Task InvalidateAsync(CancellationToken cancellation_token)
	{
		// Callers must check CanBeInvalidated, which is false here, before calling this, because
		// it throws every time.
		throw new NotSupportedException();
	}
}
