namespace PriraTor.Connectors.Google.Drive.Service;

/// <summary>
/// Values read from the connection settings by the connector; each may be null or empty when the
/// setting was left blank.
/// </summary>
internal record ConnectionSettings
{
    /// <summary>
    /// OAuth Client ID
    /// </summary>
    public string ClientId { get; init; }
    
    /// <summary>
    /// OAuth Client Secret
    /// </summary>
    public string ClientSecret { get; init; }
    
    /// <summary>
    /// OAuth Redirect URI.
    /// </summary>
    public string RedirectUri { get; init; }
}
