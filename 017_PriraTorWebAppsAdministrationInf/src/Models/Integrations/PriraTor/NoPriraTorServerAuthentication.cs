/*
 * Server authentication variant with no settings, standing for no authentication.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor
{
    public class NoPriraTorServerAuthentication : PriraTorServerAuthentication
    {
    }
}
