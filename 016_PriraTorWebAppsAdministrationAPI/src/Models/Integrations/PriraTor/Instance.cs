using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents an PriraTor server instance.
/// </summary>
public class Instance
{
    /// <summary>
    /// The unique identifier of the instance.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// The display name of the instance.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// The network endpoint of the instance.
    /// </summary>
    public string? Endpoint { get; set; }

    /// <summary>
    /// Indicates if the instance is disabled.
    /// </summary>
    public bool Disabled { get; set; }

    /// <summary>
    /// Indicates whether to ignore SSL errors when connecting.
    /// </summary>
    public bool IgnoreSslErrors { get; set; }

    /// <summary>
    /// The authentication configuration for the instance.
    /// </summary>
    public PriraTorServerAuthentication? Authentication { get; set; }

    /// <summary>
    /// The health status of the instance.
    /// </summary>
    public string Status { get; set; }
}
