/*
 * Walks the chain of cascaded routes from a given route and reports whether it leads back to the
 * primary route or revisits a route, resolving each name through the application configuration. A
 * cascaded name that no longer resolves is reset to an empty reference and the settings are saved.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

public class CircularReferenceQuery
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;

    public CircularReferenceQuery(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    /// <summary>
    /// We want to ensure that all cascaded routes do not end up with "circular" references
    /// </summary>
    public bool Execute(RouteConfiguration current_route, string primary_route_name)
    {
        // Holds the names already visited so a loop that never reaches the primary route still
        // ends: for A to B to C to B with primary A, B and C are added, then C's cascade to B is
        // found in the list and true is returned.
        var cascaded_routes_checked = new List<string>();
        try
        {
            // The chain ends at an empty reference or at a name of "(none)", compared
            // case-insensitively, and then no circularity is reported.
            while (!current_route.CascadedRoute.IsEmpty && !string.Equals(current_route.CascadedRoute.Name, "(none)", StringComparison.CurrentCultureIgnoreCase))
            {
                if (string.Equals(current_route.CascadedRoute.Name, primary_route_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }

                if (cascaded_routes_checked.Contains(current_route.CascadedRoute.Name, StringComparer.CurrentCultureIgnoreCase))
                {
                    return true;
                }

                if (_appContext.AppConfig.Routes.ContainsName(current_route.CascadedRoute.Name))
                {
                    current_route = _appContext.AppConfig.Routes[current_route.CascadedRoute.Name];
                    cascaded_routes_checked.Add(current_route.Name);
                }
                else
                {
                    _logger.LogWarning($"The route called '{current_route.CascadedRoute.Name}' no longer exists (because its been deleted or hasn't been imported). The existing route '{current_route.Name}' was using this route as its next cascaded route. It's cascaded route value has now been reset to (None)");
                    //The cascaded route is no longer valid, so reset it to none
                    current_route.CascadedRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
                    // Persists the reset reference; the loop condition is then checked again on
                    // the same route.
                    _appContext.SerialiseAndSaveAppSettings(_logger);
                }
            }
            return false;
        }
        catch (Exception ex)
        {
            // Any exception is logged and reported as no circularity.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
