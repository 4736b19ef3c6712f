/*
 * Data holder pairing an integration instance with a list of setting definitions for searches.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Templates;

public class SearchTemplate
{
    public SearchTemplate()
    {
    }

    public IIntegrationInstance Instance { get; set; }
    public IEnumerable<IntegrationClient.Setting> Template { get; set; }
}
