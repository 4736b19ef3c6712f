/*
 * Maps the two user-facing grant type labels to the OAuth2 library's grant types.
 */
using System;
using PriraTor.Integrations.Authentication.OAuth2;

// ReSharper disable once CheckNamespace
namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

public static class GrantTypeNames
{
    public const string AuthorizationCode = "Authorization Code";
    public const string ClientCredentials = "Client Credentials";

    /// <summary>
    /// Matching is exact and case-sensitive: "Client Credentials" parses, while "client
    /// credentials" or null falls through to the discard arm and throws ArgumentException.
    /// </summary>
    public static OAuth2GrantTypes Parse(string input)
    {
        return input switch
               {
                   AuthorizationCode => OAuth2GrantTypes.AuthorizationCode,
                   ClientCredentials => OAuth2GrantTypes.ClientCredentials,
                   _ => throw new ArgumentException($"Unexpected grant type: '{input}'")
               };
    }

    /// <summary>
    /// Builds a new array on each access, so a caller that changes it affects no one else.
    /// </summary>
    public static string[] All => [AuthorizationCode, ClientCredentials];
}
