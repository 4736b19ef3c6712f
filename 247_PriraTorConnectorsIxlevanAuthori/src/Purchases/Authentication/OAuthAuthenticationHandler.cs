using System.Threading;
using System.Threading.Tasks;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;

/// <summary>
/// Provides access tokens for the Web API using the OAuth authentication type.
/// </summary>
public class OAuthAuthenticationHandler : IAuthenticationHandler
{
	private readonly IOAuth2AuthenticationHandler _authenticationHandler;

	/// <summary>
	/// Initialises a new instance of the <see cref="OAuthAuthenticationHandler"/> class.
	/// </summary>
	/// <param name="authentication_handler">The OAuth2 authentication handler.</param>
	public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
	{
		_authenticationHandler = authentication_handler;
	}

	public bool CanBeInvalidated => true;

	/// <summary>
	/// Token renewal and caching are handled by the OAuth2 handler; a null token result yields a
	/// null access token here.
	/// </summary>
	public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token) =>
		(await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(false))?.AccessToken;

	/// <summary>
	/// Invalidation is forwarded to the OAuth2 handler so the next request renews or requests a new
	/// token.
	/// </summary>
	public Task InvalidateAsync(CancellationToken cancellation_token) =>
		_authenticationHandler.InvalidateTokenAsync(cancellation_token);
}
