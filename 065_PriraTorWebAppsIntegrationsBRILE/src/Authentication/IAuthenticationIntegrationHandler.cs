// Written for the build: the authentication handler and its factory that this folder's handlers implement and
// 089 registers; not shipped.
namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

/// <summary>
/// Adds the web app's credentials to a request to the integration service; previousResponse is the refused
/// answer when the request is retried.
/// </summary>
public interface IAuthenticationIntegrationHandler
{
    Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = new(), HttpResponseMessage previousResponse = null);
}

public interface IAuthenticationIntegrationHandlerFactory
{
    IAuthenticationIntegrationHandler GetAuthentication();
}
