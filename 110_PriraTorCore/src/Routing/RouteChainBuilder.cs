/*
 * Builds the chain of route IDs to serve, starting from the configured primary route and following
 * each route's cascaded route. When no primary is named, it starts from the currently selected
 * route. Only FromConfigurationAllowingFallback also falls back to the current route when the
 * named primary cannot be found. The walk changes the configuration it reads: a cascade that
 * points to a missing or already-listed route is logged and reset to an empty reference, which
 * ends the chain there.
 */
using PriraTor.Configuration.Models;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Routing
{
    public class RouteChainBuilder
    {
        private readonly ILogger _logger;
        private readonly ApplicationConfiguration _appConfig;


        public RouteChainBuilder(ILogger logger, ApplicationConfiguration app_config)
        {
            _logger = logger;
            _appConfig = app_config;
        }


        public PriraTor.Routing.RouteChain FromConfiguration()
        {
            var start_route = QueryInitialRoute();

            // When the named primary route is not found, start_route is null and the list of IDs
            // comes back empty.
            var start_api_route_ids = QueryRouteCascadeChainIds(_appConfig.Routes, start_route);

            return new PriraTor.Routing.RouteChain(_appConfig.Routes, start_api_route_ids);
        }


        public PriraTor.Routing.RouteChain FromConfigurationAllowingFallback()
        {
            var start_route = QueryInitialRoute();
            if (start_route == null)
            {
                _logger.LogWarning("Could not find primary route '{RouteName:l}', using current route instead", _appConfig.InitialServiceRoute.Name);

                start_route = this.CurrentlySelectedRoute;
            }

            var start_api_route_ids = QueryRouteCascadeChainIds(_appConfig.Routes, start_route);
      
            return new PriraTor.Routing.RouteChain(_appConfig.Routes, start_api_route_ids);
        }


        private RouteConfiguration QueryInitialRoute()
        {
            RouteConfiguration start_route;

            // An empty primary route name means the currently selected route is used, with an info
            // message.
            if (string.IsNullOrEmpty(_appConfig.InitialServiceRoute.Name))
            {
                start_route = this.CurrentlySelectedRoute;
                _logger.LogInformation("Primary route not configured, using current route instead - " + start_route.Name);
            }
            else
            {
                var initial_route_ref = _appConfig.InitialServiceRoute;
                start_route = _appConfig.Routes.ItemOrNullByNamedReference(initial_route_ref);
            }

            return start_route;
        }


        /// <summary>
        /// Indexes the routes by the configured current routing name.
        /// </summary>
        private RouteConfiguration CurrentlySelectedRoute => _appConfig.Routes[_appConfig.CurrentRoutingName];


        private List<PriraTor.Routing.RouteUid> QueryRouteCascadeChainIds(PrimaryConfigurationCollection<RouteConfiguration> routes, RouteConfiguration initial_route)
        {
            var api_route_uids = new List<PriraTor.Routing.RouteUid>();

            RouteConfiguration next_route = initial_route;
            while (next_route != null)
            {
                // Each route's ID is added before its cascade is followed, so the start route is
                // always first.
                api_route_uids.Add(next_route.Meta.Uid);

                // The chain ends at an empty cascade reference or one named "(none)", in any
                // letter case.
                if (next_route.CascadedRoute.IsEmpty || string.Equals(next_route.CascadedRoute.Name, "(none)", StringComparison.CurrentCultureIgnoreCase))
                {
                    next_route = null;
                }
                else
                {
                    var prior_route = next_route;
                    // Looks the cascaded route up by UID first and only then by name, so a renamed
                    // route is still found by UID.
                    next_route = routes.ItemOrNullByUid(next_route.CascadedRoute.Uid) ?? routes.ItemOrNullByName(next_route.CascadedRoute.Name);
                    
                    if (next_route == null)
                    {
                        _logger.LogWarning($"The route called '{prior_route.CascadedRoute.Name}' " +
                            $"with ID '{prior_route.CascadedRoute.Uid}' no longer exists (because its been deleted or " +
                            $"hasn't been imported). The existing route '{prior_route.Name}' was using this route " +
                            $"as its next cascaded route. It's cascaded route value has now been reset to " +
                            $"'(none)'");
                    }
                    else if (api_route_uids.Contains(next_route.Meta.Uid))
                    {
                        if (next_route.Meta.Uid == api_route_uids[0])
                        {
                            _logger.LogWarning($"The route called {next_route.Name} is the Primary route and cannot be pointed to by '{prior_route.Name}'. " +
                                $"It's Cascaded route value has now been reset to '(none)'");
                        }
                        else
                        {
                            _logger.LogWarning($"The route called '{next_route.Name}' has already be referenced and cannot be pointed to by '{prior_route.Name}'. " +
                                $"It's Cascaded route value has now been reset to '(none)'");
                        }

                        next_route = null;
                    }

                    if (next_route == null)
                    {
                        // Clears the cascade on the route that pointed to the missing or repeated
                        // route.
                        prior_route.CascadedRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
                    }
                }
            }

            return api_route_uids;
        }
    }
}
