using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Template of configuration values required to perform search operations against an BRILELIN.
/// </summary>
public class IntegrationSearchTemplate
{
    /// <summary>
    /// Identifier of the integration instance.
    /// </summary>
    public Guid IntegrationId { get; set; }

    /// <summary>
    /// Setting definitions required to perform a search.
    /// </summary>
    public IEnumerable<Setting> Template { get; set; }
}
