/*
 * Wraps either a job or a route configuration. Callers can then read the batch identifier source
 * and read or write the incrementing batch suffix without checking which one they hold.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings;

public class JobOrRoute
{
    public JobOrRoute(JobConfiguration job)
    {
        Job = job;
    }

    public JobOrRoute(RouteConfiguration route)
    {
        Route = route;
    }

    public JobConfiguration? Job { get; }
    public RouteConfiguration? Route { get; }

    /// <summary>
    /// Every member below uses this to pick which wrapped object to use. It is false whenever Job
    /// is null.
    /// </summary>
    public bool IsJob => Job != null;

    public BatchIdentifierSources BatchIdentifierSource => IsJob ? Job!.BatchIdentifierSource : Route!.BatchIdentifierSource;

    public string IncrementingBatchSuffix
    {
        // A null suffix reads as an empty string.
        get => IsJob ? Job!.IncrementingBatchSuffix ?? string.Empty : Route!.IncrementingBatchSuffix ?? string.Empty;
        set
        {
            if (IsJob)
                Job!.IncrementingBatchSuffix = value;
            else
                Route!.IncrementingBatchSuffix = value;
        }
    }
}
