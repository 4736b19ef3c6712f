/*
 * Attaches an OAuth2 bearer value to each outgoing request and retries once after a 401. The value
 * comes from the injected OAuth2 handler's current or renewed token. Depending on the configured
 * type, it is either the access token or the id_token extra property. A missing, errored or blank
 * token sends the request without an Authorization header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Http.MessageHandlers;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Http.Authentication {
/// <summary>
	/// Bearer Token Authentication
	/// </summary>
	public sealed class BearerTokenAuthenticationHandler : AuthenticationHandler {
        private readonly IOAuth2AuthenticationHandler _authenticationHandler;
        private readonly BearerTokenTypes _tokenType;
        private readonly ILogger _logger;

		public BearerTokenAuthenticationHandler(IOAuth2AuthenticationHandler authentication_handler, BearerTokenTypes token_type, ILogger logger) {
			_authenticationHandler = authentication_handler;
			_tokenType = token_type;
			_logger = logger;
		}

		/// <summary>
		/// A 401 invalidates the token and resends the same request once. The first response is
		/// disposed before the resend, and the second response is returned whatever its status, so
		/// the retry cannot loop.
		/// </summary>
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
			// Get a response message for the request
			HttpResponseMessage response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);

			// Unauthorised - rest our token and try again...
			if (response.StatusCode == HttpStatusCode.Unauthorized) {
				// Invalidate the bearer token...
				await _authenticationHandler.InvalidateTokenAsync(cancellation_token)
					.ConfigureAwait(false);

				response.Dispose();  // Let's not generate a memory leak...

				response = await SendAuthorisedAsync(request, cancellation_token).ConfigureAwait(false);
			}

			return response;
		}

		/// <summary>
		/// Sets or clears the Authorization header on every call, so a resend never carries the
		/// value from the first attempt.
		/// </summary>
		private async Task<HttpResponseMessage> SendAuthorisedAsync(HttpRequestMessage request, CancellationToken cancellation_token) {
			// Get the bearer token...
			String token = await GetTokenValueOrNull(cancellation_token).ConfigureAwait(false);

			// Add a header - ALWAYS REMOVING..
			request.Headers.Authorization = token != null
				? new AuthenticationHeaderValue("Bearer", token)
				: null;

			// return the response from the normal service
			return await base.SendAsync(request, cancellation_token).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns null instead of throwing for each unusable token and logs a warning, so the
		/// caller sends the request unauthenticated.
		/// </summary>
		private async Task<String> GetTokenValueOrNull(CancellationToken cancellation_token) {
			// The bearer token...
			IOAuth2Token token = await _authenticationHandler
				.GetOrRenewTokenAsync(cancellation_token)
				.ConfigureAwait(false);

			if (token == null) {
				_logger.LogWarning("OAuth token is null");
				return null;
			}

			if (!String.IsNullOrEmpty(token.ErrorCode)) {
				_logger.LogWarning("OAuth token has error: Code='{ErrorCode:l}' Description='{description:l}'", token.ErrorCode, token.ErrorDescription);
				return null;
			}

			String value;
			switch (_tokenType) {
				case BearerTokenTypes.AccessToken:
					value = token.AccessToken;
					break;
				case BearerTokenTypes.IdToken:
					// A missing dictionary, a missing key or a non-string value all give null
					// here, and the blank check below then handles it.
					value = token.AdditionalProperties?.GetValueOrDefault("id_token") as String;
					break;
				default:
					// This is only reached for a BearerTokenTypes value not handled above, such as
					// one cast from an integer.
					throw new UnreachableException($"Token type {_tokenType} is not supported");
			}

			// Empty or whitespace values are treated the same as a missing token.
			if (String.IsNullOrWhiteSpace(value)) {
				_logger.LogWarning("OAuth token value is null or whitespace. TokenType={token_type}", _tokenType);
				return null;
			}

			return value;
		}
	}
}
