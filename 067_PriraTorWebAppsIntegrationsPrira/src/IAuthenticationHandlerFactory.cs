/*
 * Declares how callers obtain an authentication handler, optionally for given settings.
 */
namespace PriraTor.WebApps.Integrations.PriraTor;

public interface IAuthenticationHandlerFactory
{
    IAuthenticationHandler For(AuthenticationBase? authentication = null);
}
