/*
 * Gets the lookup template for one integration action from the integration service and reshapes it
 * into the API's IntegrationLookupTemplate.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationLookupTemplateQueryHandler : IRequestHandler<GetIntegrationLookupTemplateQuery, IntegrationLookupTemplate>
{
    private readonly IIntegrationService _integrations;
        
    public GetIntegrationLookupTemplateQueryHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<IntegrationLookupTemplate> Handle(GetIntegrationLookupTemplateQuery request, CancellationToken cancellationToken)
    {
        var lookupTemplate =
            await _integrations.GetLookupTemplate(request.IntegrationId, request.ActionId, cancellationToken);

        // IntegrationId comes from the instance on the returned template, not from the request, so
        // a null Instance fails here; Template is assigned as returned, unlike the browse
        // handler's ToArray.
        return new IntegrationLookupTemplate
        {
            IntegrationId = lookupTemplate.Instance.Id,
            Template = lookupTemplate.Template
        };
    }
}
