/*
 * The OAuth 2.0 grants offered: authorization code and client credentials.
 */
namespace PriraTor.RestSync.Api.Models;

public enum OAuthGrantTypes
{
    AuthorizationCode,
    ClientCredentials
}
