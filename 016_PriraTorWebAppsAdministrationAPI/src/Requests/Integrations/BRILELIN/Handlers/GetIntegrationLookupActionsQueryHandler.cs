/*
 * Handles the lookup-actions request by passing the integration id and cancellation token to the
 * integration service and returning the actions it lists.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationLookupActionsQueryHandler : IRequestHandler<GetIntegrationLookupActionsQuery, ActionInfo[]>
{
    private readonly IIntegrationService _integrations;

    public GetIntegrationLookupActionsQueryHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<ActionInfo[]> Handle(GetIntegrationLookupActionsQuery request, CancellationToken cancellationToken)
    {
        // ToArray turns the awaited sequence into the array this handler must return, in the
        // service's order.
        return (await _integrations.GetLookupActions(request.IntegrationId, cancellationToken)).ToArray();
    }
}
