namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Payload used to create or update an PriraTor instance.
/// </summary>
public class UpdateInstancePayload
{
    /// <summary>
    /// The name of the instance.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// The endpoint of the instance.
    /// </summary>
    public string? Endpoint { get; set; }

    /// <summary>
    /// Indicates if the instance is disabled.
    /// </summary>
    public bool Disabled { get; set; }

    /// <summary>
    /// Indicates whether SSL errors should be ignored when connecting.
    /// </summary>
    public bool IgnoreSslErrors { get; set; }

    /// <summary>
    /// The authentication configuration for the instance.
    /// </summary>
    public PriraTorServerAuthentication? Authentication { get; set; }
}
