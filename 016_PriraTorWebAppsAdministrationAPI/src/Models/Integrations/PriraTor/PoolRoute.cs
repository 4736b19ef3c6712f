namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Represents a category of routes and its assigned pair of instance and route IDs.
/// </summary>
public class PoolRoute
{
    /// <summary>
    /// The name of the route category.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// All instance-route pairs of this category as configured in the pool.
    /// </summary>
    public InstanceRoute[]? Members { get; set; }

    /// <summary>
    /// Indicates whether universal routes are enabled for this category.
    /// </summary>
    public bool Universal { get; set; }
}
