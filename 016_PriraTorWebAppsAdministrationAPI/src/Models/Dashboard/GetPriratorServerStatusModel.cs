/*
 * Dashboard summary counting server instances, pools, routes and online servers. The instance list
 * starts empty.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class GetPriratorServerStatusModel
{
    public int InstanceCount { get; set; }
    public int PoolCount { get; set; }
    public int RouteCount { get; set; }
    public int ServerOnlineCount { get; set; }

    public List<Instance> Instances { get; set; } = new();
}
