/*
 * Lists the configured integration instances from the integration service, mapping each into the
 * API's IntegrationInstance shape.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationsQueryHandler : IRequestHandler<GetIntegrationsQuery, IntegrationInstance[]>
{
    private readonly IIntegrationService _service;

    public GetIntegrationsQueryHandler(IIntegrationService service)
    {
        _service = service;
    }

    public async Task<IntegrationInstance[]> Handle(GetIntegrationsQuery request, CancellationToken cancellationToken)
    {
        var integrations = await _service.GetInstances(cancellationToken);
        // One output per instance in the service's order, with the raw Type wrapped in a new
        // IntegrationType; the request carries no filter, so nothing is dropped.
        return integrations.Select(i => new IntegrationInstance
        {
            Id = i.Id,
            Name = i.Name,
            Description = i.Description,
            Type = new IntegrationType(i.Type),
        }).ToArray();
    }
}
