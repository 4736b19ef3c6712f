/*
 * Data holder pairing an integration instance with a list of setting definitions for lookups.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Templates;

public class LookupTemplate
{
    public LookupTemplate()
    {
    }

    public IIntegrationInstance Instance { get; set; }
    public IEnumerable<IntegrationClient.Setting> Template { get; set; }
}
