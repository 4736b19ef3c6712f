/*
 * Loads the search template for one integration action via the integration service and returns it
 * as the API's IntegrationSearchTemplate.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationSearchTemplateQueryHandler : IRequestHandler<GetIntegrationSearchTemplateQuery, IntegrationSearchTemplate>
{
    private readonly IIntegrationService _integrations;
        
    public GetIntegrationSearchTemplateQueryHandler(IIntegrationService integrations)
    {
        _integrations = integrations;
    }

    public async Task<IntegrationSearchTemplate> Handle(GetIntegrationSearchTemplateQuery request, CancellationToken cancellationToken)
    {
        var searchTemplate = await _integrations.GetSearchTemplate(request.IntegrationId, request.ActionId, cancellationToken);

        // The id is read from the returned template's Instance rather than echoed from the
        // request, and Template is passed through without ToArray; a null Instance throws
        // NullReferenceException here.
        return new IntegrationSearchTemplate
        {
            IntegrationId = searchTemplate.Instance.Id,
            Template = searchTemplate.Template
        };
    }
}
