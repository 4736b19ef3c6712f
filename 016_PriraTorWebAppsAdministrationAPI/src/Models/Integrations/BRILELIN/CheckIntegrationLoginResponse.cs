/*
 * Result of an integration login check: a message, a success flag and whether OAuth is needed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class CheckIntegrationLoginResponse
{
    public string Response { get; set; }
    public bool Success { get; set; }
    public bool RequiresOauth { get; set; }
}
