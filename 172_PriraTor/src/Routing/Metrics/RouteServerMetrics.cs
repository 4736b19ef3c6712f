/*
 * Holds in-memory routing counters: the server object maps route names to route counters, and each
 * route maps rule names to rule counters, both with case-insensitive lookups under the current
 * culture. Counters rise through Interlocked so concurrent increments are not lost, and the
 * interface views return fresh arrays copied from the dictionary values.
 */
using PriraTor.Server.Metrics;

namespace PriraTor.Routing.Metrics;

public class RouteMetrics : IRouteMetrics
{
    private long _importDocumentCount;
    private long _movedToErrorsFolderCount;

    public RouteMetrics(string name)
    {
        Name = name;
        // Rule names match case-insensitively, so "Invoice" and "INVOICE" share one entry.
        Rules = new(StringComparer.CurrentCultureIgnoreCase);
    }

    public string Name { get; }
    public long ImportedDocumentCount => _importDocumentCount;
    public void IncrementImportedDocumentCount() => Interlocked.Increment(ref _importDocumentCount);

    public long MovedToErrorsFolderCount => _movedToErrorsFolderCount;
    public void IncrementMovedToErrorsFolderCount() => Interlocked.Increment(ref _movedToErrorsFolderCount);

    public Dictionary<string, RouteRuleMetrics> Rules { get; }
    IReadOnlyList<IRouteRuleMetrics> IRouteMetrics.Rules => Rules.Values.Cast<IRouteRuleMetrics>().ToArray();
}

public class RouteRuleMetrics(string name) : IRouteRuleMetrics
{
    private long _outputDocumentCount;

    public string Name { get; } = name;
    public long OutputDocumentCount => _outputDocumentCount;
    /// <summary>
    /// Returns the post-increment value, e.g. 1 after the first call from zero.
    /// </summary>
    public long IncrementOutputDocumentCount() => Interlocked.Increment(ref _outputDocumentCount);
}

public class RouteServerMetrics : IRouteServerMetrics
{

    public RouteServerMetrics()
    {
        // Local time, not UTC.
        StartedAt = DateTime.Now;
        Routes = new(StringComparer.CurrentCultureIgnoreCase);
    }

    public DateTime StartedAt { get; }
    public Dictionary<string, RouteMetrics> Routes { get; }
    IReadOnlyList<IRouteMetrics> IRouteServerMetrics.Routes => Routes.Values.Cast<IRouteMetrics>().ToArray();
}
