/*
 * Returns the table query actions offered by one integration instance as ActionInfo entries, by
 * resolving the instance's integration provider and asking its TableQueryActions collection, with
 * the request's cancellation token passed to both calls.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public sealed class GetIntegrationTableQueryActionsQueryHandler
    : IRequestHandler<GetIntegrationTableQueryActionsQuery, IReadOnlyList<ActionInfo>>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver;

    public GetIntegrationTableQueryActionsQueryHandler(IntegrationProviderResolver integrationProviderResolver)
    {
        _integrationProviderResolver = integrationProviderResolver;
    }

    public async Task<IReadOnlyList<ActionInfo>> Handle(
        GetIntegrationTableQueryActionsQuery request,
        CancellationToken cancellationToken)
    {
        // The inner await resolves the provider for the instance; the outer await waits for the
        // action list it returns.
        return await (await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken))
            .TableQueryActions.GetActionsInfo(cancellationToken);
    }
}
