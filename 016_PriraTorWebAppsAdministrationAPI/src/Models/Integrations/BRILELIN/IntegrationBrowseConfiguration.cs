using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Configuration used to interactively browse a set of containers in a system.
/// </summary>
public class IntegrationBrowseConfiguration
{
    /// <summary>
    /// Display options setting.
    /// </summary>
    public BrowseDisplay Display { get; set; } = new();

    /// <summary>
    /// Indicates whether the browse functionality within an BRILELIN, should be enabled.
    /// </summary>
    [DefaultValue(true)]
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The identifier of the execution action to be used for this browse operation.
    /// </summary>
    public string? ActionId { get; set; }

    /// <summary>
    /// The identifier of the container in which browsed items are stored.
    /// </summary>
    public string? DefaultContainer { get; set; }

    /// <summary>
    /// Setting values required to invoke the operation within the integration.
    /// </summary>
    public SettingValue[]? Settings { get; set; }

    /// <summary>
    /// The maximum number of folders to descend through on browsing an BRILELIN.
    /// </summary>
    public string? MaxDepth { get; set; }
}
