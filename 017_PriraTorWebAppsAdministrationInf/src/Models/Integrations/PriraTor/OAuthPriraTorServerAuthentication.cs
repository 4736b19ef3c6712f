/*
 * Server authentication variant whose settings are the shared OAuth authentication settings held
 * in Options.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared.OAuth;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor
{
    public class OAuthPriraTorServerAuthentication : PriraTorServerAuthentication
    {
        public OAuthAuthenticationSettings Options { get; set; }
    }
}
