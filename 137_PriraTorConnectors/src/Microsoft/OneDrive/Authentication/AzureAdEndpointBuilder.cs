namespace PriraTor.Connectors.Microsoft.OneDrive.Authentication;

/// <summary>
/// Builds various endpoints for Azure AD
/// </summary>
internal class AzureAdEndpointBuilder
{
  public string TenantId { get; }
  
  /// <summary>
  /// Creates an Azure AD endpoint builder
  /// </summary>
  /// <param name="tenant_id">The tenant to use for the authentication</param>
  public AzureAdEndpointBuilder(string tenant_id)
  {
    // A null tenant falls back to "common", so every endpoint below gets a valid tenant segment
    // instead of an empty path part.
    TenantId = tenant_id ?? "common";
  }

  /// <summary>
  /// Gets the authorisation endpoint for the app model
  /// </summary>
  /// <returns>The authorisation endpoint for the app model</returns>
  public Uri GetAuthorisationEndpoint()
  {
    // The tenant is placed into the path unescaped, so it must already be a valid path segment.
    return new Uri($"https://login.microsoftonline.com/{TenantId}/oauth2/v2.0/authorize");
  }

  /// <summary>
  /// Gets the token endpoint for the app model
  /// </summary>
  /// <returns>The token endpoint for the app model</returns>
  public Uri GetTokenEndpoint()
  {
    return new Uri($"https://login.microsoftonline.com/{TenantId}/oauth2/v2.0/token");
  }

  /// <summary>
  /// Gets the admin consent uri for the app
  /// Must be accessed using a web browser for an Azure Tenant Admin
  /// </summary>
  /// <param name="client">The OAuth2 client</param>
  /// <returns>The admin consent uri for the app</returns>
  public Uri GetAdminConsentUrl(OAuthClient client)
  {
    // Keys are unique, so setting an entry a second time overwrites it rather than adding a
    // repeated parameter.
    var query_params = new Dictionary<string, string>();
    
    query_params["client_id"] = client.ClientId;
    // DesktopRedirectUri is already a string, so ToString returns the same text; a null value
    // throws here.
    query_params["redirect_uri"] = client.DesktopRedirectUri.ToString();
    
    // A null or empty scope list leaves the scope parameter out entirely rather than sending an
    // empty value.
    if (client.Scope?.Any() ?? false)
      query_params["scope"] = string.Join(" ", client.Scope); // Cannot include user delegated scopes.
    
    // Keys and values are percent-escaped one by one, so the spaces that join scopes become %20.
    var query_param_strings = query_params.Select(kvp => $"{Uri.EscapeDataString(kvp.Key)}={Uri.EscapeDataString(kvp.Value)}");
    
    // Admin consent uses the v2.0 path without the oauth2 segment, unlike the authorise and token
    // endpoints above.
    var uri_builder = new UriBuilder($"https://login.microsoftonline.com/{TenantId}/v2.0/adminconsent")
    {
      Query = string.Join("&", query_param_strings),
    };

    return uri_builder.Uri;
  }
}
