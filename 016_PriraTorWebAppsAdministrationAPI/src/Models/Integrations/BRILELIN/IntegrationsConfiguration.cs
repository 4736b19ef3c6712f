/*
 * Integration service connection details, status and error message. Service can only be set from
 * within this assembly.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class IntegrationsConfiguration
{
    public ServiceStatus Status { get; set; }
    public string Endpoint { get; set; }
    public IntegrationServiceModel Service { get; internal set; }
    public string ApiKey { get; set; }
    public bool IgnoreSslErrors { get; set; }
    public string ErrorMessage { get; set; }
}
