using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.Microsoft.OneDrive.Authentication;

/// <summary>
/// Maps display names for grant types to the OAuth2 enum; these strings are what gets stored and
/// shown, so renaming one breaks parsing of saved values.
/// </summary>
internal static class GrantTypeNames
{
    public const string AuthorizationCode = "Authorization Code";
    public const string ClientCredentials = "Client Credentials";
    public const string Implicit = "Implicit";
    
    /// <summary>
    /// Parses a grant type from a string, case-sensitive
    /// </summary>
    /// <param name="input">The string to parse</param>
    /// <returns>The parsed grant type</returns>
    /// <exception cref="ArgumentException">If the grant type is unknown</exception>
    public static OAuth2GrantTypes Parse(string input)
    {
        // The match is exact and case-sensitive, so "implicit" or a trailing space throws; a null
        // input also throws.
        return input switch
        {
            AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
            ClientCredentials => OAuth2GrantTypes.ClientCredentials,
            Implicit => OAuth2GrantTypes.Implicit,
            _ => throw new ArgumentException($"Unexpected grant type: '{input}'"),
        };
    }

    /// <summary>
    /// Gets all known options as an array
    /// </summary>
    public static string[] All => new[] {AuthorizationCode, ClientCredentials, Implicit};
}
