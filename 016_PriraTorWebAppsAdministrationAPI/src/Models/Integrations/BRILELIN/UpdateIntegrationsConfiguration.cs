/*
 * Update payload for the endpoint, the API key and SSL error handling.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class UpdateIntegrationsConfiguration
{
    public string? Endpoint { get; set; }
    public string? ApiKey { get; set; }
    public bool IgnoreSslErrors { get; set; }
}
