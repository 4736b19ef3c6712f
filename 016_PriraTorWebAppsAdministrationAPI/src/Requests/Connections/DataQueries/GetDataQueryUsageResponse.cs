/*
 * The usage list starts empty, so an unfilled response counts zero usages.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class GetDataQueryUsageResponse
{
    public List<DataQueryUsage> DataQueryUsage { get; set; } = new List<DataQueryUsage>();
}
