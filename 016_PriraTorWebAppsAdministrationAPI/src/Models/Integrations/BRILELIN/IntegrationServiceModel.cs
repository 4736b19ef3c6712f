/*
 * Groups integration types, integration instances and status key/value pairs for the integration
 * service.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class IntegrationServiceModel
{
    public IEnumerable<IntegrationType> IntegrationTypes { get; set; }
    public IEnumerable<ConnectorInstanceModel> IntegrationInstances { get; set; }
    public IEnumerable<KeyValuePair<string, string>> Status { get; set; }
}
