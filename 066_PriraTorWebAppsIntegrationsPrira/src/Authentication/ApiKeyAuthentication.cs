/*
 * Authentication settings that carry one API key string for connecting to a server instance.
 */
namespace PriraTor.WebApps.Integrations.PriraTor.Authentication;

public class ApiKeyAuthentication : AuthenticationBase
{
    public string ApiKey { get; set; }
}
