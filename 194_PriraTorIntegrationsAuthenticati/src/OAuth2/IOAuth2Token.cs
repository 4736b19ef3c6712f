/*
 * Describes an OAuth2 token: the access and refresh tokens, their type, scope and expiry, plus
 * error details and extra properties.
 */
namespace PriraTor.Integrations.Authentication.OAuth2;

public interface IOAuth2Token
{
    string AccessToken { get; }
    IReadOnlyDictionary<string, object> AdditionalProperties { get; }
    string ErrorCode { get; }
    string ErrorDescription { get; }
    string ErrorUri { get; }
    /// <summary>
    /// Nullable, so a token may carry no expiry time.
    /// </summary>
    DateTimeOffset? ExpiresAt { get; }
    string RefreshToken { get; }
    string Scope { get; }
    string TokenType { get; }
}
