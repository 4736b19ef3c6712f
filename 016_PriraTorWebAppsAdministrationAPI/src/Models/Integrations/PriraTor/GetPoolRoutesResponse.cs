namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Response containing a pool, its member instances, and the computed pool routes.
/// </summary>
public class GetPoolRoutesResponse
{
    /// <summary>
    /// The pool containing the member instances.
    /// </summary>
    public Pool? Pool { get; set; }

    /// <summary>
    /// The member instances for the pool.
    /// </summary>
    public Instance[]? Members { get; set; }

    /// <summary>
    /// Indicates if the routes data came from cache.
    /// </summary>
    public bool Cached { get; set; }

    /// <summary>
    /// Indicates if universal routes are enabled.
    /// </summary>
    public bool Universal { get; set; }

    /// <summary>
    /// The pool routes data.
    /// </summary>
    public PoolRoute[]? Route { get; set; }
}
