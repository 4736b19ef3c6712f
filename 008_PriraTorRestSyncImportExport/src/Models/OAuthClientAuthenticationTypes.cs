/*
 * How OAuth client credentials are sent, written as names.
 */
namespace PriraTor.RestSync.ImportExport.Models
{
    public enum OAuthClientAuthenticationTypes
    {
        BasicAuthorizationHeader = 0,
        ClientCredentialsInRequestBody = 1
    }
}
