using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Configuration used to test an BRILELIN integration instance.
/// </summary>
public class IntegrationValidationTemplate
{
    /// <summary>
    /// Setting definitions required to perform integration intance validation.
    /// </summary>
    public IReadOnlyList<Setting> SettingsDefinitions { get; set; }
}
