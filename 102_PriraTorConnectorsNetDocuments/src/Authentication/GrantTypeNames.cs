/*
 * Maps the human-readable grant type names to OAuth2GrantTypes values.
 */
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.NetDocuments.Authentication;

public static class GrantTypeNames
{
  public const string AuthorizationCode = "Authorization Code";

  public const string ClientCredentials = "Client Credentials";

  public static readonly string[] All = new[] { AuthorizationCode, ClientCredentials };

  /// <summary>
  /// Matching is exact and case sensitive; any other text, including null, throws instead of
  /// falling back to a default.
  /// </summary>
  public static OAuth2GrantTypes Parse(string grant_type)
  {
    return grant_type switch
    {
      AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
      ClientCredentials => OAuth2GrantTypes.ClientCredentials,
      _ => throw new Exception($"OAuth grant type '{grant_type}' is not valid")
    };
  }
}
