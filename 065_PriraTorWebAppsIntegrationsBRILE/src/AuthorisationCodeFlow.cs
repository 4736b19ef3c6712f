using System;
using System.Linq;

namespace PriraTor.WebApps.Integrations.BRILELIN
{

    /// <summary>
    /// Represents an OAuth 2.0 client
    /// </summary>
    public class AuthorisationCodeFlow
    {
        private readonly TokenHttpClientFactory _clientFactory;
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorisationCodeFlow"/> class.
        /// </summary>
        /// <param name="token_endpoint">The token endpoint location.</param>
        public AuthorisationCodeFlow(Uri token_endpoint, TokenHttpClientFactory clientFactory)
        {
            // Both arguments are required; a null throws at construction rather than at the first
            // token request.
            TokenEndpointUri = token_endpoint ?? throw new ArgumentNullException(nameof(token_endpoint));
            _clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        }

        // The web app's OAuth callback (089) sets the token endpoint and the client authentication
        // method after construction, and redeems the code with no flag of its own.
        public AuthorisationCodeFlow(TokenHttpClientFactory clientFactory)
        {
            _clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        }

        public PriraTor.WebApps.Integrations.Authentication.OAuth.ClientAuthenticationMethods ClientAuthenticationMethod { get; set; }

        /// <summary>
        /// Sends the client credentials in a basic authorisation header when the client
        /// authentication method says so.
        /// </summary>
        public System.Threading.Tasks.Task<Token> GetTokenFromCodeAsync(OAuthClient client, string authorisationCode)
            => GetTokenFromCodeAsync(client, authorisationCode,
                ClientAuthenticationMethod == PriraTor.WebApps.Integrations.Authentication.OAuth.ClientAuthenticationMethods.ClientSecretBasic);

        /// <summary>
        /// Gets the token endpoint location.
        /// </summary>
        public Uri TokenEndpointUri { get; set; }

        /// <summary>
        /// Gets or sets the optional parameters for the token endpoint request (e.g., resource).
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> TokenEndpointAdditionalParameters { get; set; }

        public bool IgnoreSslCertificateErrors { get; set; }

        /// <summary>
        /// Requests an OAuth 2.0 access token using a specified authorisation code.
        /// </summary>
        /// <param name="client"><see cref="OAuthClient"/> containing client information for the token endpoint request.</param>
        /// <param name="authorisationCode">A valid OAuth authorisation code which can be redeemed by the token endpoint.</param>
        /// <param name="useBasicAuthorisation">ClientId and ClientSecret passed </param>
        public async System.Threading.Tasks.Task<Token> GetTokenFromCodeAsync(OAuthClient client, string authorisationCode, bool useBasicAuthorisation)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "grant_type", "authorization_code" },
                { "code", authorisationCode },
                { "redirect_uri", client.RedirectUri.ToString() },
                { "client_id", client.ClientId },
                { "client_secret", client.ClientSecret }
            };
            // An empty scope list adds no scope parameter; otherwise scopes are joined with single
            // spaces, e.g. "read write".
            if (client.Scope != null && client.Scope.Any())
            {
                parameters.Add("scope", string.Join(" ", client.Scope));
            }

            if (TokenEndpointAdditionalParameters != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> additionParam in TokenEndpointAdditionalParameters)
                {
                    // Built-in parameters win: an extra key that repeats one already set, such as
                    // grant_type, is skipped rather than throwing from Add.
                    if (!parameters.ContainsKey(additionParam.Key))
                    {
                        parameters.Add(additionParam.Key, additionParam.Value);
                    }
                }
            }

            // A new token client is created per request and disposed once the fetch completes.
            using (TokenHttpClient token_client = _clientFactory.CreateTokenHttpClient(TokenEndpointUri, IgnoreSslCertificateErrors))
            {
                // Both client credentials are always placed in the form body;
                // useBasicAuthorisation is only passed on for the token client to act on.
                return await token_client.FetchTokensAsync(client, parameters, useBasicAuthorisation).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests new tokens using the refresh token held in the given token; a null token throws
        /// before any request is made.
        /// </summary>
        public async System.Threading.Tasks.Task<Token> RefreshTokenAsync(OAuthClient client, Token token, bool useBasicAuthorisation)
        {
            // Unlike the code exchange, no redirect_uri is sent for a refresh request.
            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = token.RefreshToken,
                ["client_id"] = client.ClientId,
                ["client_secret"] = client.ClientSecret
            };

            // Scope is sent again on refresh only when the client lists at least one.
            if (client.Scope != null && client.Scope.Any())
            {
                parameters.Add("scope", string.Join(" ", client.Scope));

            }

            if (TokenEndpointAdditionalParameters != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> additionParam in TokenEndpointAdditionalParameters)
                {
                    // Extra parameters never override grant_type, refresh_token or the client
                    // credentials.
                    if (!parameters.ContainsKey(additionParam.Key))
                    {
                        parameters.Add(additionParam.Key, additionParam.Value);
                    }
                }
            }

            using (TokenHttpClient token_client = _clientFactory.CreateTokenHttpClient(TokenEndpointUri, IgnoreSslCertificateErrors))
            {
                return await token_client.FetchTokensAsync(client, parameters, useBasicAuthorisation).ConfigureAwait(false);
            }
        }
    }
}
