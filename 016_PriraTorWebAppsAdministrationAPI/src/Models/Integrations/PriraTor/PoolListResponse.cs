/*
 * Internal pair of pool and instance arrays, both nullable.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

internal class PoolListResponse
{
    public Pool[]? Pools { get; set; }
    public Instance[]? Instances { get; set; }
}
