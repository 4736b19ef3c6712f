/*
 * Starts empty; delete refuses when it has entries, and listing counts them.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;

public class GetDataSourceUsageResponse
{
    public List<DataSourceUsage> DataSourceUsage { get; set; } = new List<DataSourceUsage>();
}
