// Joined from 039_PriraTorWebAppsConnectorsAuthent/src/OAuth2 (the web app's copy of this OAuth2 client), in the namespace this part's files name.
// Missing from the shipped part: the stored OAuth2 token that the token managers keep (serialised as JSON)
// and the handler renews. Two tokens are equal when every field and every additional property is equal.
using Newtonsoft.Json;

namespace PriraTor.Integrations.Authentication.OAuth2;

public record OAuthToken : IOAuth2Token
{
    public string AccessToken { get; init; }
    public IReadOnlyDictionary<string, object> AdditionalProperties { get; init; } = new Dictionary<string, object>();
    public string? ErrorCode { get; init; }
    public string? ErrorDescription { get; init; }
    public string? ErrorUri { get; init; }
    public DateTimeOffset? ExpiresAt { get; init; }
    public string? RefreshToken { get; init; }
    public string? Scope { get; init; }
    public string? TokenType { get; init; }

    /// <summary>
    /// Set when the token was rejected; the handler then refreshes or re-acquires it.
    /// </summary>
    public bool? Invalidated { get; init; }

    [JsonIgnore]
    private static readonly DictionarySequenceEqualityComparer<string, object> PropertiesComparer =
        new(EqualityComparer<string>.Default, new AdditionalPropertyValueComparer());

    public virtual bool Equals(OAuthToken? other) =>
        other is not null &&
        AccessToken == other.AccessToken &&
        ErrorCode == other.ErrorCode &&
        ErrorDescription == other.ErrorDescription &&
        ErrorUri == other.ErrorUri &&
        ExpiresAt == other.ExpiresAt &&
        RefreshToken == other.RefreshToken &&
        Scope == other.Scope &&
        TokenType == other.TokenType &&
        Invalidated == other.Invalidated &&
        PropertiesComparer.Equals(AdditionalProperties, other.AdditionalProperties);

    public override int GetHashCode() => HashCode.Combine(AccessToken, RefreshToken, ExpiresAt, Invalidated);
}
