/*
 * HTTP message handler that puts an OAuth2 bearer token on each outgoing request. On a 401
 * response it invalidates the token and resends the request once with a freshly obtained token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Integrations.Authentication.OAuth2;
using VelviNix.FinancialsApis.MessageHandlers;

namespace PriraTor.Connectors.VelviNix.Financials.Authentication
{
	internal class OAuthAuthenticationHandler : AuthenticationHandler
	{
		public OAuthAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler)
		{
			_authenticationHandler = authentication_handler;
		}

		private readonly IOAuth2AuthenticationHandler _authenticationHandler;

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
		{
			HttpResponseMessage response = await SendAuthorisedAsync(request, cancellation_token)
				.ConfigureAwait(false);

			// There is only one retry, so a second 401 is returned to the caller rather than
			// looping.
			if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				await _authenticationHandler.InvalidateTokenAsync(cancellation_token)
					.ConfigureAwait(false);
				// The rejected response is disposed before the retry so that its content is
				// released.
				response.Dispose();

				response = await SendAuthorisedAsync(request, cancellation_token)
					.ConfigureAwait(false);
			}

			return response;
		}

		private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token)
		{
			IOAuth2Token token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token)
				.ConfigureAwait(false);

			// If no token is returned, the header is still set to Bearer with no parameter value.
			request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token?.AccessToken);

			return await base.SendAsync(request, cancellation_token)
				.ConfigureAwait(false);
		}
	}
}
