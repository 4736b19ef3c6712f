/*
 * Maps the three grant type display names to OAuth2GrantTypes values, and All lists the same names
 * for a selection list. Parse matches the names exactly and case-sensitively, and any other
 * string, null included, throws ArgumentException.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Authentication;

internal static class GrantTypeNames
{
  public const string
      AuthorizationCode = "Authorization Code",
      ClientCredentials = "Client Credentials",
      Implicit = "Implicit";

  public static OAuth2GrantTypes Parse(string input) => input switch
  {
    AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
    ClientCredentials => OAuth2GrantTypes.ClientCredentials,
    Implicit => OAuth2GrantTypes.Implicit,
    _ => throw new ArgumentException($"Unexpected grant type: '{input}'")
  };

  public static string[] All => [
          AuthorizationCode,
          ClientCredentials,
          Implicit
        ];
}
