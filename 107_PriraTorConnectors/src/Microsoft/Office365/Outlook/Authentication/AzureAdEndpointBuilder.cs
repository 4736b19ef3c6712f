/*
 * Builds Microsoft identity platform URIs for the tenant fixed at construction, with null falling
 * back to "common". The authorize and token endpoints share the v2.0 OAuth2 path, and
 * GetAdminConsentUrl builds its query from an OAuthClient, adding scope only when the list is
 * non-null and non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Authentication;

internal class AzureAdEndpointBuilder
{
  public string TenantId { get; }

  public AzureAdEndpointBuilder(string tenant_id) => TenantId = tenant_id ?? "common";

  public Uri GetAuthorisationEndpoint() => new($"https://login.microsoftonline.com/{TenantId}/oauth2/v2.0/authorize");

  public Uri GetTokenEndpoint() => new($"https://login.microsoftonline.com/{TenantId}/oauth2/v2.0/token");

  public Uri GetAdminConsentUrl(OAuthClient client)
  {
    var queryParams = new Dictionary<string, string>
    {
      ["client_id"] = client.ClientId,
      ["redirect_uri"] = client.DesktopRedirectUri.ToString()
    };

    if (client.Scope?.Any() == true)
      queryParams["scope"] = string.Join(" ", client.Scope);

    // Both keys and values are escaped, so a scope list ["a", "b"] joined as "a b" is sent as
    // scope=a%20b.
    var queryString = string.Join("&", queryParams.Select(kvp => $"{Uri.EscapeDataString(kvp.Key)}={Uri.EscapeDataString(kvp.Value)}"));

    var uri = new UriBuilder($"https://login.microsoftonline.com/{TenantId}/v2.0/adminconsent")
    {
      Query = queryString
    }.Uri;

    return uri;
  }
}
