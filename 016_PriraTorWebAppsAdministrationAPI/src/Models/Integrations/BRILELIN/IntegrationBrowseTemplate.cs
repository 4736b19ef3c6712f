using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Template of configuration values required to interactively browse a set of containers in a system.
/// </summary>
public class IntegrationBrowseTemplate
{
    /// <summary>
    /// Setting definitions required to perform a browse.
    /// </summary>
    public IEnumerable<Setting> Template { get; set; }
}
