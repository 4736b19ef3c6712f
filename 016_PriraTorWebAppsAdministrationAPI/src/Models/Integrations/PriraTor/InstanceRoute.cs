namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents a pair of instance and route identifiers.
/// </summary>
public class InstanceRoute
{
    /// <summary>
    /// The unique identifier of the PriraTor instance.
    /// </summary>
    public Guid InstanceId { get; set; }

    /// <summary>
    /// The unique identifier of the deployment route.
    /// </summary>
    public Guid RouteId { get; set; }
}
