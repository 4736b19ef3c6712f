// Written for the build: the token-endpoint client that AuthorisationCodeFlow uses and 089 registers
// (TokenHttpClientFactory), with the client and token it passes; not shipped. It posts the flow's parameters as a
// form to the token endpoint and reads the endpoint's JSON answer (AccessTokenResponse, or ErrorResponse).
using Newtonsoft.Json;

namespace PriraTor.WebApps.Integrations.BRILELIN
{
    /// <summary>
    /// The OAuth 2.0 client registered with the external system.
    /// </summary>
    public class OAuthClient
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public Uri RedirectUri { get; set; }

        public IEnumerable<string> Scope { get; set; }
    }

    /// <summary>
    /// What the token endpoint answered: the tokens, or the error it gave (ErrorCode set).
    /// </summary>
    public class Token
    {
        public string AccessToken { get; set; }

        public string TokenType { get; set; }

        public DateTime? ExpiresAt { get; set; }

        public string RefreshToken { get; set; }

        public string Scope { get; set; }

        public Dictionary<string, object> AdditionalProperties { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorDescription { get; set; }

        public string ErrorUri { get; set; }
    }

    public class TokenHttpClientFactory
    {
        public TokenHttpClient CreateTokenHttpClient(Uri tokenEndpoint, bool ignoreSslCertificateErrors)
        {
            var handler = new HttpClientHandler();
            if (ignoreSslCertificateErrors)
            {
                handler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
            }

            return new TokenHttpClient(tokenEndpoint, new HttpClient(handler));
        }
    }

    public sealed class TokenHttpClient : IDisposable
    {
        private readonly Uri _tokenEndpoint;
        private readonly HttpClient _client;

        public TokenHttpClient(Uri tokenEndpoint, HttpClient client)
        {
            _tokenEndpoint = tokenEndpoint;
            _client = client;
        }

        /// <summary>
        /// With useBasicAuthorisation the client's id and secret are also sent as a Basic authorization header.
        /// </summary>
        public async Task<Token> FetchTokensAsync(OAuthClient client, IDictionary<string, string> parameters, bool useBasicAuthorisation)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, _tokenEndpoint)
            {
                Content = new FormUrlEncodedContent(parameters.Where(p => p.Value != null))
            };
            if (useBasicAuthorisation)
            {
                var credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{Uri.EscapeDataString(client.ClientId ?? "")}:{Uri.EscapeDataString(client.ClientSecret ?? "")}"));
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", credentials);
            }

            var requested = DateTime.UtcNow;
            using var response = await _client.SendAsync(request).ConfigureAwait(false);
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var error = JsonConvert.DeserializeObject<ErrorResponse>(body);
                return new Token { ErrorCode = error.Error, ErrorDescription = error.ErrorDescription, ErrorUri = error.ErrorUri };
            }

            var tokens = JsonConvert.DeserializeObject<AccessTokenResponse>(body);
            return new Token
            {
                AccessToken = tokens.AccessToken,
                TokenType = tokens.TokenType,
                ExpiresAt = tokens.ExpiresIn is int seconds ? requested.AddSeconds(seconds) : null,
                RefreshToken = tokens.RefreshToken,
                Scope = tokens.Scope,
                AdditionalProperties = tokens.AdditionalProperties
            };
        }

        public void Dispose() => _client.Dispose();
    }
}
