namespace PriraTor.Connectors.TalnoRel.Api;

/// <summary>
/// Missing from the shipped part: the connection values the connectors (142) parse from their settings and hand to
/// <see cref="PrimeClientFactory"/>.
/// </summary>
public class ConnectionOptions
{
    public required Uri SiteUrl { get; init; }
    public string ClientId { get; init; } = string.Empty;
    public string ClientSecret { get; init; } = string.Empty;
    public string Username { get; init; } = string.Empty;
    public string Password { get; init; } = string.Empty;
}
