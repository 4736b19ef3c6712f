/*
 * Answers a pool-routes request by loading the pool, keeping its enabled members, querying each
 * member for its routes in parallel, and merging the results into routes grouped by name. A member
 * whose route query fails or times out stays in the member list but counts as not contactable.
 * Such a member adds no routes and does not stop a route from being universal. With Universal set,
 * only route names found on every contactable member are returned.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers {
    public class GetPoolRoutesRequestHandler : IRequestHandler<GetPoolRoutesRequest, Models.Integrations.PriraTor.GetPoolRoutesResponse> {
        private readonly SettingsManager _settingsManager;
        private readonly IPriraTorServerService _priratorService;
        private readonly ILogger _logger = Log.ForContext<GetPoolRoutesRequestHandler>();


        public GetPoolRoutesRequestHandler(SettingsManager settingsManager, IPriraTorServerService priratorService) {
            _settingsManager = settingsManager;
            _priratorService = priratorService;
        }

        /// <summary>
        /// Throws a 404 HttpResponseException when the pool lookup returns null; otherwise builds
        /// the response with Cached always false.
        /// </summary>
        public async Task<Models.Integrations.PriraTor.GetPoolRoutesResponse> Handle(GetPoolRoutesRequest request, CancellationToken cancellationToken) {
            var pool = await _priratorService.GetPool(request.PoolId, cancellationToken);
            if (pool == null)
                throw new HttpResponseException(HttpStatusCode.NotFound);

            var enabledInstances = getEnabledInstances(pool).ToList();
            var instanceRoutes = await getRoutes(enabledInstances, cancellationToken);
            // This is a lazy query, run again at each use; instances mapped to a null route list
            // are left out.
            var contactable = enabledInstances.Where(i => instanceRoutes[i.Key] != null);
            // Pairs every non-null route with its instance id and groups by name; e.g. A returning
            // X and Y and B returning X gives groups X{A,B} and Y{A}.
            var routes = instanceRoutes.Where(i => i.Value != null)                                         // Get all contactable instances
                                 .SelectMany((pair, i) => pair.Value.Where(v => v != null).Select(p => new { instanceId = pair.Key, route = p }))     // Flatten all routes
                                 .GroupBy(arg => arg.route.Name);

            // In that example the universal filter keeps only X, because Y lacks B.
            if (request.Universal)
                // Filter down to only routes supported by the contactable instances
                routes = routes.Where(grouping => 
                        contactable.All(i => grouping.Any(r => r.instanceId == i.Key)) && 
                        grouping.All(arg => arg.route != null));

            // Routes are ordered by entry count, so names served by more instances come first;
            // each route's Universal flag is set whether or not filtering was requested.
            return new Models.Integrations.PriraTor.GetPoolRoutesResponse {
                Members = enabledInstances.Select(i => new Models.Integrations.PriraTor.Instance {
                    Id = i.Value.Id,
                    Name = i.Value.Name,
                    Disabled = i.Value.Disabled,
                    Endpoint = i.Value.Endpoint
                }).ToArray(),
                Cached = false,
                Universal = request.Universal,
                Pool = new Models.Integrations.PriraTor.Pool {
                    Id = pool.Id,
                    Name = pool.Name,
                    Description = pool.Description,
                    Members = enabledInstances.Select(i => i.Key).ToArray(),
                },
                Route = routes.OrderByDescending(g => g.Count()).Select(r => new Models.Integrations.PriraTor.PoolRoute {
                         Name = r.Key,
                         Universal = contactable.All(i => r.Any(gr => gr.instanceId == i.Key && gr.route != null)),
                         Members = r.Select(m => new Models.Integrations.PriraTor.InstanceRoute { InstanceId = m.instanceId, RouteId = m.route.Id }).ToArray()
                     }).ToArray()
            };
        }

        /// <summary>
        /// Maps each instance id to its routes, or to null when the call threw.
        /// </summary>
        private async Task<Dictionary<Guid, IEnumerable<Route>>> getRoutes(IEnumerable<KeyValuePair<Guid, Instance>> enabledInstances, CancellationToken cancellationToken) {


            // One five-second timer covers all calls together, and the linked token also ends them
            // if the caller cancels; the resulting cancellation is caught below like any other
            // error.
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(TimeSpan.FromSeconds(5));
            CancellationTokenSource timeoutCt = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, tokenSource.Token);
            return (await Task.WhenAll(enabledInstances.Where(pair => pair.Value != null) 

                .Select(async (pair, i) => {
                    var instanceId = pair.Key; 
                     
                    try {
                        var routes = await _priratorService.GetRoutes(instanceId, timeoutCt.Token);
                        return new { id = instanceId, routes };
                    } catch(Exception ex) {
                        _logger.Error(ex, "Failed to get routes for instance {instanceId}", instanceId);
                        // A null list rather than an empty one is what marks the instance as not
                        // contactable in Handle.
                        return new { id = instanceId, routes = (IEnumerable<Route>) null };
                    }
                })))
                .ToDictionary(arg => arg.id, arg => arg.routes);           
        }

        /// <summary>
        /// Inner-joins the known instances with the pool's member ids, so ids with no known
        /// instance are dropped; a repeated member id makes ToDictionary throw.
        /// </summary>
        private IEnumerable<KeyValuePair<Guid, Instance>> getEnabledInstances(Pool pool) {
            var pools = _priratorService.GetInstances()
                .Join(pool.Members, instance => instance.Id, guid => guid, (instance, guid) => new { id = guid, instance })
                .ToDictionary(arg => arg.id, arg => arg.instance)
                .GroupBy(pair => pair.Value == null || pair.Value.Disabled)
                .ToList();

            // Null or disabled entries are logged and left out of the result.
            foreach (var m in pools.Where((pairs, i) => pairs.Key).SelectMany(pairs => pairs)) 
                _logger.Warning("Instance {instanceId} does not exist or is disabled", m.Key);

            return pools
                .Where(pairs => !pairs.Key)
                .SelectMany((pairs, i) => pairs);

        }

    }
}
