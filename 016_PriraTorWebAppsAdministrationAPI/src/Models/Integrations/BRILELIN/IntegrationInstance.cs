using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Details of an BRILELIN integration instance.
/// </summary>
public class IntegrationInstance
{
    /// <summary>
    /// Details of the integration type.
    /// </summary>
    public IntegrationType? Type { get; set; }

    /// <summary>
    /// Identifier of the integration instance.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// An PriraTor system administrator assigned name.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// A description for the integration.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// The connection settings for the integration.
    /// </summary>
    public InstanceSetting[] ConnectionSettings { get; set; }

    /// <summary>
    /// Defaults to true, so an instance counts as available unless something explicitly marks it
    /// otherwise.
    /// </summary>
    public bool IsAvailable { get; set; } = true;
}
