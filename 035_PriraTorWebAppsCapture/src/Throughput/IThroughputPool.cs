/*
 * Read-only view of a throughput pool: its id, license, expiry and usage.
 */
using PriraTor.WebApps.Capture.Throughput.Domain;

namespace PriraTor.WebApps.Capture.Throughput;

public interface IThroughputPool
{
    PoolId Id { get; }
    Guid License { get; }
    DateTime Expiry { get; }
    IThroughputPoolUsage Usage { get; }
}
