/*
 * Supported OAuth grant flows, serialised as member names.
 */
namespace PriraTor.RestSync.ImportExport.Models
{
    public enum OAuthGrantTypes
    {
        AuthorizationCode = 0,
        ClientCredentials = 1
    }
}
