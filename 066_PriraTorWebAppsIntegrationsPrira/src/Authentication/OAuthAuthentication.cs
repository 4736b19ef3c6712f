/*
 * Authentication variant whose only setting is an options object from the shared OAuth code.
 */
using PriraTor.WebApps.Common.OAuth;

namespace PriraTor.WebApps.Integrations.PriraTor.Authentication;

public class OAuthAuthentication : AuthenticationBase
{
    public OAuthOptions Options { get; set; }
}
