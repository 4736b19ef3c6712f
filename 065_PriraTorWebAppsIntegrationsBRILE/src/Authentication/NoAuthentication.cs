/*
 * Marks the case where no authentication is used; it carries no data.
 */
namespace PriraTor.WebApps.Integrations.BRILELIN.Authentication;

internal class NoAuthentication : AuthenticationBase
{
}
