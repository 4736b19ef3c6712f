using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Template of configuration values required to perform lookup operations against an BRILELIN.
/// </summary>
public class IntegrationLookupTemplate
{
    /// <summary>
    /// Identifier of the integration instance.
    /// </summary>
    public Guid IntegrationId { get; set; }

    /// <summary>
    /// Setting definitions required to perform a lookup.
    /// </summary>
    public IEnumerable<Setting> Template { get; set; }
}
