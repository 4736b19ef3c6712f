/*
 * Keeps one OICounter per route and per import connector profile, created on first request and
 * returned again for the same identifier. Routes are keyed by Meta.Uid and profiles by Uid in
 * separate dictionaries, so equal strings in the two never share a counter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;

namespace PriraTor.Core.Routing;

internal class ConsecutiveErrorCounters
{
    private readonly Dictionary<string, OICounter> _routeErrorCounters;
    private readonly Dictionary<string, OICounter> _importConnectorProfileErrorCounters;
    
    public ConsecutiveErrorCounters()
    {
        _routeErrorCounters = new Dictionary<string, OICounter>();
        _importConnectorProfileErrorCounters = new Dictionary<string, OICounter>();
    }

    public OICounter ForRoute(RouteConfiguration route)
    {
        // Keys use the default ordinal string comparer, so identifiers differing only in case get
        // separate counters.
        if (!_routeErrorCounters.TryGetValue(route.Meta.Uid, out var error_counter))
        {
            _routeErrorCounters[route.Meta.Uid] = error_counter = new();
        }
        return error_counter;
    }

    public OICounter ForImportConnectorProfile(ImportConnectorProfile import_connector_profile)
    {
        if (!_importConnectorProfileErrorCounters.TryGetValue(import_connector_profile.Uid, out var error_counter))
        {
            _importConnectorProfileErrorCounters[import_connector_profile.Uid] = error_counter = new();
        }
        return error_counter;
    }
}
