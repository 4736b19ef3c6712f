/*
 * Read-only usage figures for one throughput pool: its quota and consumed amount.
 */
using PriraTor.WebApps.Capture.Throughput.Domain;

namespace PriraTor.WebApps.Capture.Throughput;

public interface IThroughputPoolUsage
{
    PoolId Id { get; }
    
    long Quota { get; }
    
    long Consumed { get; }
}
