using PriraTor.WebApps.Capture.Throughput.Domain;

namespace PriraTor.WebApps.Capture.Throughput;

/// <summary>
/// Storage for throughput pools and the capture usage recorded against them.
/// </summary>
public interface IThroughputRepository
{
    /// <summary>
    /// Gets a throughput pool via id.
    /// </summary>
    /// <param name="poolId">Id to find</param>
    /// <returns>null if not found, otherwise a pool</returns>
    Task<Pool?> Get(PoolId poolId);
    
    /// <summary>
    /// Creates a new capture usage. This is pool aware
    /// </summary>
    /// <param name="capture"></param>
    /// <returns></returns>
    Task Create(Domain.Capture capture);
    
    /// <summary>
    /// Updates an existing pool
    /// </summary>
    /// <param name="pool"></param>
    /// <returns></returns>
    Task Update(Pool pool);
    
    /// <summary>
    /// Creates a pool
    /// </summary>
    /// <param name="pool"></param>
    /// <returns></returns>
    Task Create(Pool pool);
}
