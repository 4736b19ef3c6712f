/*
 * Where the OAuth client id and secret go in a token request.
 */
namespace PriraTor.RestSync.Api.Models;

public enum OAuthClientAuthenticationTypes
{
    BasicAuthorizationHeader,
    ClientCredentialsInRequestBody
}
