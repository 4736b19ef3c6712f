// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
// Missing from the shipped part: what a token request answers (a token, or the endpoint's error), and its
// conversion to the stored token.
using Newtonsoft.Json.Linq;

namespace PriraTor.Integrations.Authentication.OAuth2.Responses
{
    /// <summary>
    /// An OAuth2 error answer (RFC 6749 section 5.2).
    /// </summary>
    public class ErrorResponse
    {
        public string Error { get; init; }
        public string? ErrorDescription { get; init; }
        public string? ErrorUri { get; init; }
    }
}

namespace PriraTor.Integrations.Authentication.OAuth2
{
    using PriraTor.Integrations.Authentication.OAuth2.Responses;

    /// <summary>
    /// The outcome of one token request: Token on success, Error otherwise.
    /// </summary>
    public class TokenResult
    {
        public OAuthToken? Token { get; init; }
        public ErrorResponse? Error { get; init; }

        public bool IsError => Error != null;

        private static readonly HashSet<string> KnownFields =
            ["access_token", "token_type", "expires_in", "refresh_token", "scope", "error", "error_description", "error_uri"];

        /// <summary>
        /// Reads a token endpoint answer; "expires_in" counts from the time the answer was received.
        /// </summary>
        public static TokenResult FromResponse(TokenEndpointResponse response)
        {
            var content = response.Content as JObject ?? new JObject();
            var error = content.Value<string>("error");

            if (!string.IsNullOrEmpty(error) || (int)response.StatusCode >= 400)
            {
                return new TokenResult
                {
                    Error = new ErrorResponse
                    {
                        Error = error ?? response.StatusCode.ToString(),
                        ErrorDescription = content.Value<string>("error_description"),
                        ErrorUri = content.Value<string>("error_uri")
                    }
                };
            }

            var expiresIn = content.Value<long?>("expires_in");
            return new TokenResult
            {
                Token = new OAuthToken
                {
                    AccessToken = content.Value<string>("access_token"),
                    TokenType = content.Value<string>("token_type"),
                    RefreshToken = content.Value<string>("refresh_token"),
                    Scope = content.Value<string>("scope"),
                    ExpiresAt = expiresIn.HasValue ? response.Date.AddSeconds(expiresIn.Value) : null,
                    AdditionalProperties = content.Properties()
                        .Where(p => !KnownFields.Contains(p.Name))
                        .ToDictionary(p => p.Name, p => p.Value is JValue v ? v.Value : (object)p.Value)
                }
            };
        }
    }

    internal static class TokenResultConverter
    {
        /// <summary>
        /// An error answer is kept as a token carrying the error, so the handler acquires anew next time.
        /// </summary>
        public static OAuthToken ToOAuthToken(TokenResult result) =>
            result.IsError
                ? new OAuthToken
                {
                    ErrorCode = result.Error!.Error,
                    ErrorDescription = result.Error.ErrorDescription,
                    ErrorUri = result.Error.ErrorUri
                }
                : result.Token;
    }
}
