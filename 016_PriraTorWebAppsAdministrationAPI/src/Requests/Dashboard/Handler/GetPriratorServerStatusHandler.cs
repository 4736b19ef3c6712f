/*
 * Builds a server status summary by sending other MediatR requests. It lists instances, tests each
 * one's connection in turn, then lists pools and adds up the routes of each pool. When no
 * instances or no pools come back, the related counts are left unset.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler;

public class GetPriratorServerStatusHandler : IRequestHandler<GetPriratorServerStatusRequest, GetPriratorServerStatusModel>
{
    private readonly IMediator _mediator;
    public GetPriratorServerStatusHandler(IMediator mediator)
    {
        _mediator = mediator;
    }
    public async Task<GetPriratorServerStatusModel> Handle(GetPriratorServerStatusRequest request, CancellationToken cancellationToken)
    {
        var response = new GetPriratorServerStatusModel();
        
        // Get Instances
        var instances = await _mediator.Send(new GetInstancesRequest(), cancellationToken);

        // Get Instances Status
        if (instances.Any())
        {
            // InstanceCount counts every configured instance, reachable or not. ServerOnlineCount
            // and Instances count only those whose test succeeds. For example, three instances
            // with two passing give 3, 2 and two entries.
            response.InstanceCount = instances.Length;
            foreach (var instance in instances)
            {
                // Tests run one after another, so the total wait grows with the number of
                // instances.
                var instanceTestStatus = await _mediator.Send(new TestConnectionRequest(new PriraTorServerTestRequest()
                {
                    IgnoreSslErrors = instance.IgnoreSslErrors,
                    Address = instance.Endpoint,
                    Authentication = instance.Authentication
                }));

                if (instanceTestStatus.IsSuccess)
                {
                    response.Instances.Add(instance);
                    response.ServerOnlineCount++;
                }
            }
        }
        
        // Get Routes and Pool counts
        var poolsList = await _mediator.Send(new GetPoolsRequest(), cancellationToken);

        if (poolsList != null)
        {
            // A null or empty Pools array leaves PoolCount and RouteCount untouched.
            if (poolsList.Pools is { Length: > 0 })
            {
                response.PoolCount = poolsList.Pools.Length;

                foreach (var pool in poolsList.Pools)
                {
                    var poolRouteResponse = await _mediator.Send(new GetPoolRoutesRequest(pool.Id), cancellationToken);
                    
                    // Routes are summed across pools. For example, pools with 4 and 6 routes give
                    // a RouteCount of 10.
                    response.RouteCount += poolRouteResponse.Route.Count();
                }
            }
        }
        
        return response;
    }
}
