using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Setting definitions needed to retrieve a table definition.
/// </summary>
public sealed class IntegrationTableQueryTemplate
{
    /// <summary>
    /// Setting definitions required to retrieve the table definition.
    /// </summary>
    public IReadOnlyList<Setting> SettingsDefinitions { get; set; }
}
