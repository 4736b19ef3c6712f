namespace PriraTor.WebApps.Connectors.Authentication.OAuth2;

/// <summary>
/// An interface describing the base structure and properties common to all tokens issued using OAuth2 protocol.
/// </summary>
public interface IOAuth2Token
{
    /// <summary>
    /// The access token string.
    /// </summary>
    string AccessToken { get; }
    
    /// <summary>
    /// Any additional properties associated with the token.
    /// </summary>
    IReadOnlyDictionary<string, object> AdditionalProperties { get; }
    
    /// <summary>
    /// An error code, if configured, and this token represents an error.
    /// </summary>
    string? ErrorCode { get; }
    
    /// <summary>
    /// An error description, if configured, and this token represents an error.
    /// </summary>
    string? ErrorDescription { get; }
    
    /// <summary>
    /// An error URI, if configured, and this token represents an error.
    /// </summary>
    string? ErrorUri { get; }
    
    /// <summary>
    /// The date and time the token expires, can be `null` if the authorisation server doesn't return a value.
    /// </summary>
    DateTimeOffset? ExpiresAt { get; }

    /// <summary>
    /// The refresh token, can be `null` if the authorisation server doesn't return a value.
    /// </summary>
    string? RefreshToken { get; }

    /// <summary>
    /// The scopes, resources, or other service-specific descriptors assigned to the token, can be `null` if the authorisation server doesn't return a value.
    /// </summary>
    string? Scope { get; }

    /// <summary>
    /// The type of token, conventionally `Bearer` for access tokens.
    /// </summary>
    string? TokenType { get; }
}
