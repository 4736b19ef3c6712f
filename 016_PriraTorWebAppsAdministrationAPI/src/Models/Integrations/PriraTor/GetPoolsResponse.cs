namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Response containing all pools and all known instances.
/// </summary>
public class GetPoolsResponse
{
    /// <summary>
    /// The collection of pools.
    /// </summary>
    public Pool[]? Pools { get; set; }

    /// <summary>
    /// The collection of known instances across all pools.
    /// </summary>
    public Instance[]? Instances { get; set; }
}
