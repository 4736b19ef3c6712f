namespace PriraTor.WebApps.Integrations.Authentication.OAuth;

/// <summary>
/// Describes an access token and when it expires.
/// </summary>
public class OAuth2ClientAuthorisation
{
    /// <summary>
    /// Gets the OAuth 2.0 access token.
    /// </summary>
    public required string AccessToken { get; init; }

    /// <summary>
    /// Gets the expiry date of the access token.
    /// </summary>
    public required DateTime ExpiresAt { get; init; }

    /// <summary>
    /// The only member with a setter, so the whole dictionary can be replaced after creation. Its
    /// values may be null.
    /// </summary>
    public required IReadOnlyDictionary<string, object?> AdditionalProperties { get; set; }
}
