/*
 * Dashboard status of integrations: running and configured flags, the integrations configuration
 * itself, an optional count of configured integrations, and a flag for configuration errors.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class GetIntegrationStatusModel
{
    public bool isRunning { get; set; }
    public bool isConfigured { get; set; }
    
    public IntegrationsConfiguration integrationsConfiguration { get; set; }

    public int? configuredIntegrations { get; set; }
    
    public bool HasConfigurationErrors { get; set; }
}
