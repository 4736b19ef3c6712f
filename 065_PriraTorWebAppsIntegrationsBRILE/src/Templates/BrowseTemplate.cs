/*
 * Data holder pairing an integration instance with a list of setting definitions for browsing.
 */
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.BRILELIN.Templates;

public class BrowseTemplate
{
    public BrowseTemplate()
    {
    }

    public IIntegrationInstance Instance { get; set; }
    public IEnumerable<IntegrationClient.Setting> Template { get; set; }
}
