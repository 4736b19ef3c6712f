/*
 * Authentication variant that carries no settings, for instances reached without credentials.
 */
namespace PriraTor.WebApps.Integrations.PriraTor.Authentication;

public class NoAuthentication : AuthenticationBase
{
}
