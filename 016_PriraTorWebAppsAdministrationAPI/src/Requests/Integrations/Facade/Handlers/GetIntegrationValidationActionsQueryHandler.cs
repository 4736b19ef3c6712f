/*
 * Lists the validation actions of an integration instance by resolving the integration and
 * returning its action info unchanged.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetIntegrationValidationActionsQueryHandler(IntegrationProviderResolver integrationProviderResolver) 
    : IRequestHandler<GetIntegrationValidationActionsQuery, IReadOnlyList<ActionInfo>>
{
    private readonly IntegrationProviderResolver _integrationProviderResolver = integrationProviderResolver;

    public async Task<IReadOnlyList<ActionInfo>> Handle(GetIntegrationValidationActionsQuery request, CancellationToken cancellationToken)
    {
        var integration = await _integrationProviderResolver.ForInstance(request.InstanceId, cancellationToken);
        // The provider's list is returned as it is, with no mapping or filtering.
        var result = await integration.ValidationActions.GetActionsInfo(cancellationToken);
        return result;
    }
}
