/*
 * Holds an API key as one kind of authentication setting.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

internal class ApiKeyAuthentication : AuthenticationBase
{
    public ApiKeyAuthentication(string apiKey)
    {
        ApiKey = apiKey;
    }

    public string ApiKey { get; set; }
}
