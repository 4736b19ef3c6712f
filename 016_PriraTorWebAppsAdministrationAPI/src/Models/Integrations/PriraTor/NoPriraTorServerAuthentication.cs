namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// No authentication configuration for an PriraTor server.
/// </summary>
public class NoPriraTorServerAuthentication : PriraTorServerAuthentication
{
}
