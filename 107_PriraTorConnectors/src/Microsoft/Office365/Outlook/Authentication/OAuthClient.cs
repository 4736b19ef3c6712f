/*
 * Holds an OAuth client's id, secret, desktop redirect URI and requested scopes.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Authentication;

internal record OAuthClient
{
  public string ClientId { get; init; }
  public string ClientSecret { get; init; }
  public string DesktopRedirectUri { get; init; }
  public IList<string> Scope { get; init; }
}
