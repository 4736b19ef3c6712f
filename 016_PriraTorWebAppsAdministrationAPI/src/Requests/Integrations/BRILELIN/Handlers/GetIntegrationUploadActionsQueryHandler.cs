/*
 * Serves the upload-actions request by asking the integration service which upload actions one
 * integration offers and returning them as an array.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationUploadActionsQueryHandler : IRequestHandler<GetIntegrationUploadActionsQuery, ActionInfo[]>
{
    private readonly IIntegrationService _integrations;

    public GetIntegrationUploadActionsQueryHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<ActionInfo[]> Handle(GetIntegrationUploadActionsQuery request, CancellationToken cancellationToken)
    {
        // Same shape as the other action handlers: await first, then ToArray, keeping the order
        // the service returned.
        return (await _integrations.GetUploadActions(request.IntegrationId, cancellationToken)).ToArray();
    }
}
