/*
 * Names two bearer token kinds: access token (0) and ID token (1).
 */
namespace PriraTor.Connectors.Shared.Http.Authentication
{
    public enum BearerTokenTypes
    {
        AccessToken = 0,
        IdToken = 1,
    }
}
