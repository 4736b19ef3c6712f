using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Configuration used to perform search operations against an BRILELIN.
/// </summary>
public class IntegrationSearchConfiguration
{
    /// <summary>
    /// Display options setting.
    /// </summary>
    public SearchDisplay Display { get; set; } = new();

    /// <summary>
    /// Indicates whether the search functionality within an BRILELIN, should be enabled.
    /// </summary>
    [DefaultValue(true)]
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The identifier of the execution action to be used for this search operation.
    /// </summary>
    public string? ActionId { get; set; }

    /// <summary>
    /// The fundamental settings values provided to enable the integration to be used when seaching an BRILELIN.
    /// </summary>
    public SettingValue[]? Settings { get; set; }
}
